using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListInstances.V1.Models
{
    public class ListInstancesRequestV1
    {
        public string ComponentId { get; set; }
    }
}
