namespace Client.Management.Firmware.Private.Upgrade
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.ClientCommunication.Servers;
	using WindowsClientApi.Common.LongRunning;
	using WindowsClientApi.DeviceHandling.Firmware.Dtos;
	using WindowsClientApi.DeviceHandling.UpgradeFirmware;

	/// <summary>
	/// Helper methods for firmware upgrades.
	/// </summary>
	public interface IFirmwareHelper
	{
		/// <summary>
		/// Exports firmware(s) to a temporary folder.
		/// </summary>
		/// <param name="serverId">Id of the server to communicate with.</param>
		/// <param name="exports">Firmware(s) to export.</param>
		/// <param name="directoryPath">The path to the directory to save the firmware(s) in.</param>
		/// <param name="isAborted">Callback to determine whether the operation has been aborted.</param>
		/// <param name="reportProgress">Callback to report progress.</param>
		/// <param name="ct">Cancelation token.</param>
		/// <returns>The path(s) to the exported firmware(s).</returns>
		Task<ClientPlaceholderResultDto> DownloadFromServerAsync(
            ServerId serverId,
            IList<ExportFirmwareDto> exports,
            string directoryPath,
            Func<bool> isAborted,
            Action<int> reportProgress,
            CancellationToken ct);

		/// <summary>
		/// Imports firmware(s).
		/// </summary>
		/// <param name="serverId">Id of the server to communicate with.</param>
		/// <param name="importableFirmwareFilePaths">The path(s) to the firmware(s) to import.</param>
		/// <param name="isAborted">Callback to determine whether the operation has been aborted.</param>
		/// <param name="reportProgress">Callback to report progress.</param>
		/// <param name="ct">Cancelation token.</param>
		/// <returns>Results from importing firmware(s).</returns>
		Task<IList<ImportFirmwareResultDto>> UploadToServerAsync(
            ServerId serverId,
            IList<string> importableFirmwareFilePaths,
            Func<bool> isAborted,
            Action<int> reportProgress,
            CancellationToken ct);
	}
}
