using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListTriggers.V1.Models
{
    public class ListTriggersRequestV1
    {
        public string ComponentId { get; set; }
    }
}
