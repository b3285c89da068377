/*
 * Checks one server for software updates, returns a Boolean result, and raises an event for each
 * check performed.
 */
namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.ClientCommunication.Servers;

	public interface ISoftwareUpgradeCheckService
	{
		event EventHandler<UpgradeCheckPerformedEventArgs> UpgradeCheckPerformed;

		Task<bool> CheckForUpdatesAsync(ServerId serverId, CancellationToken ct);
	}
}
