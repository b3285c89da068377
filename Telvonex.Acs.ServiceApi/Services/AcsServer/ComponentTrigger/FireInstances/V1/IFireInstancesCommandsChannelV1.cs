using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1
{
    /// <summary>
    /// Commands to the ACS server: activate, deactivate or pulse trigger instances.
    /// </summary>
    [Channel("acs.componentTrigger.fireInstances.v1")]
    public interface IFireInstancesCommandsChannelV1 : IChannel
    {
    }
}
