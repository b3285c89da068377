/*
 * Ways of choosing servers to log on to; Unknown is zero, so it is the default.
 */
namespace Client.Application.LogOn.Private.UI;

public enum LogOnType
{
	Unknown,
	LocalServer,
	RemoteServer,
	ServerList,
	LastUsedServers
}
