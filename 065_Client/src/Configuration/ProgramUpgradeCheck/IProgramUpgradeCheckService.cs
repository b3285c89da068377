namespace Client.Configuration.ProgramUpgradeCheck
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.ClientCommunication.Servers;

	public interface IProgramUpgradeCheckService
	{
		event EventHandler<UpgradeCheckPerformedEventArgs> UpgradeCheckPerformed;

		/// <summary>
		/// Checks one server per call; true when a newer version is available.
		/// </summary>
		Task<bool> CheckForUpdatesAsync(ServerId serverId, CancellationToken ct);
	}
}
