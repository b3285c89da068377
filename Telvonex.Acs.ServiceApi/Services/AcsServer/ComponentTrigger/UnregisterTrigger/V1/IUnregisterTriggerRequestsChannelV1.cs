using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterTrigger.V1
{
    /// <summary>
    /// Requests to the ACS server: UnregisterTrigger.
    /// </summary>
    [Channel("acs.componentTrigger.unregisterTrigger.v1")]
    public interface IUnregisterTriggerRequestsChannelV1 : IChannel
    {
    }
}
