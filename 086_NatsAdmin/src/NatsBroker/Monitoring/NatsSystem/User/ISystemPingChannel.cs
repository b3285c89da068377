using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.User;

/// <summary>
/// The broker's own statistics request in the system account; every server answers with its statsz.
/// </summary>
[Channel("$SYS.REQ.SERVER.PING", AppendsMessageId = false)]
public interface ISystemPingChannel : IChannel
{
}
