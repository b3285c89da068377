using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1.Models
{
    public class GetTriggerRequestV1
    {
        public string ComponentId { get; set; }

        public string GroupId { get; set; }

        public string TriggerId { get; set; }
    }
}
