/*
 * Adds and starts a server's caches, and later stops and removes them.
 */
using Telvonex.ClientCommunication.Servers;
namespace Client.Application.LogOn;

public interface ICacheInitializer
{
	Task AddAndStartCachesAsync(ServerId serverId);

	Task StopAndRemoveCachesAsync(ServerId serverId);
}
