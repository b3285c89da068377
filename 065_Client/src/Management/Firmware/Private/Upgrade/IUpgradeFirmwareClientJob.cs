namespace Client.Management.Firmware.Private.Upgrade
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.UI.Mvvm;
	using WindowsClientApi.Common.LongRunning;
	using WindowsClientApi.DeviceHandling.UpgradeFirmware;
	using Client.Common.Firmware;

	/// <summary>
	/// Logic for uploading and then import firmware(s) on the server.
	/// </summary>
	public interface IUpgradeFirmwareClientJob : IDisposable
	{
		/// <summary>
		/// Start upgrade on the server.
		/// </summary>
		/// <param name="ct">Cancellation token.</param>
		Task StartUpgradeOnServerAsync(CancellationToken ct);

		/// <summary>
		/// Asynchronously performs firmware upgrades on the server-side.
		/// </summary>
		Task UpgradeOnServerAsync();
	}
}
