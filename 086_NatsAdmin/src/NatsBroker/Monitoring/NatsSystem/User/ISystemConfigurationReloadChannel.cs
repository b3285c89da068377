using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.User;

/// <summary>
/// The broker's configuration reload request in the system account, addressed to every server like
/// the other "$SYS.REQ.SERVER.PING.*" requests.
/// </summary>
[Channel("$SYS.REQ.SERVER.PING.RELOAD", AppendsMessageId = false)]
public interface ISystemConfigurationReloadChannel : IChannel
{
}
