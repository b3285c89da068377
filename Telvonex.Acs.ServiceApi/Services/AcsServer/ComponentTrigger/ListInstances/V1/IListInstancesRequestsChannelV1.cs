using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListInstances.V1
{
    /// <summary>
    /// Requests to the ACS server: ListInstances.
    /// </summary>
    [Channel("acs.componentTrigger.listInstances.v1")]
    public interface IListInstancesRequestsChannelV1 : IChannel
    {
    }
}
