using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterGroup.V1.Models
{
    public class UnregisterGroupRequestV1
    {
        public string ComponentId { get; set; }

        public string GroupId { get; set; }
    }
}
