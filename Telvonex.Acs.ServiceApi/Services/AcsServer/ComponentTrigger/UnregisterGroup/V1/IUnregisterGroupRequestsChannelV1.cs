using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterGroup.V1
{
    /// <summary>
    /// Requests to the ACS server: UnregisterGroup.
    /// </summary>
    [Channel("acs.componentTrigger.unregisterGroup.v1")]
    public interface IUnregisterGroupRequestsChannelV1 : IChannel
    {
    }
}
