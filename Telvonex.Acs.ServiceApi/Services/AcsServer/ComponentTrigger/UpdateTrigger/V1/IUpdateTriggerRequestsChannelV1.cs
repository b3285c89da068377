using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UpdateTrigger.V1
{
    /// <summary>
    /// Requests to the ACS server: UpdateTrigger.
    /// </summary>
    [Channel("acs.componentTrigger.updateTrigger.v1")]
    public interface IUpdateTriggerRequestsChannelV1 : IChannel
    {
    }
}
