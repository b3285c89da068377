using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterGroup.V1
{
    /// <summary>
    /// Requests to the ACS server: RegisterGroup.
    /// </summary>
    [Channel("acs.componentTrigger.registerGroup.v1")]
    public interface IRegisterGroupRequestsChannelV1 : IChannel
    {
    }
}
