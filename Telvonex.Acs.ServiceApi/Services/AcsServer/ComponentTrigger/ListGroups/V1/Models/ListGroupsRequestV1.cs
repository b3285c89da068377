using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListGroups.V1.Models
{
    public class ListGroupsRequestV1
    {
        public string ComponentId { get; set; }
    }
}
