using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListTriggers.V1
{
    /// <summary>
    /// Requests to the ACS server: ListTriggers.
    /// </summary>
    [Channel("acs.componentTrigger.listTriggers.v1")]
    public interface IListTriggersRequestsChannelV1 : IChannel
    {
    }
}
