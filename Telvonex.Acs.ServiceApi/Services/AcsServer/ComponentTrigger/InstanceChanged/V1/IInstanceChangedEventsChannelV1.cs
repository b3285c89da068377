using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1
{
    /// <summary>
    /// Events from the ACS server: a trigger instance was added, changed or removed.
    /// </summary>
    [Channel("acs.componentTrigger.instanceChanged.v1")]
    public interface IInstanceChangedEventsChannelV1 : IChannel
    {
    }
}
