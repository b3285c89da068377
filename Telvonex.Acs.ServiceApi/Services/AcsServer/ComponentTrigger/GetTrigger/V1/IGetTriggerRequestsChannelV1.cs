using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1
{
    /// <summary>
    /// Requests to the ACS server: GetTrigger.
    /// </summary>
    [Channel("acs.componentTrigger.getTrigger.v1")]
    public interface IGetTriggerRequestsChannelV1 : IChannel
    {
    }
}
