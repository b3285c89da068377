using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterTrigger.V1
{
    /// <summary>
    /// Requests to the ACS server: RegisterTrigger.
    /// </summary>
    [Channel("acs.componentTrigger.registerTrigger.v1")]
    public interface IRegisterTriggerRequestsChannelV1 : IChannel
    {
    }
}
