/*
 * Declares moving firmware between one server and the local machine. It downloads exported
 * firmware into a directory and uploads local firmware files for import, and both calls can be
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;

namespace Client.Management.Firmware.Private.Upgrade
{
    public interface IFirmwareTransferService
    {
        /// <summary>
        /// Only the download takes a progress callback, which receives an int.
        /// </summary>
        Task<IReadOnlyList<ExportFirmwareResultDto>> DownloadFromServerAsync(ServerId serverId, IList<ExportFirmwareDto> exports, string directoryPath, Action<int> reportProgress, CancellationToken ct);
        Task<IList<ImportFirmwareResultDto>> UploadToServerAsync(ServerId serverId, IList<string> importableFirmwareFilePaths, CancellationToken ct);
    }
}
