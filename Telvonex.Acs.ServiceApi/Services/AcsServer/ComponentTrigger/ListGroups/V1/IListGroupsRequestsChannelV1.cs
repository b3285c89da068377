using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListGroups.V1
{
    /// <summary>
    /// Requests to the ACS server: ListGroups.
    /// </summary>
    [Channel("acs.componentTrigger.listGroups.v1")]
    public interface IListGroupsRequestsChannelV1 : IChannel
    {
    }
}
