/*
 * Moves firmware files between this machine and a server through the injected file-transfer
 * service. Downloads run one export at a time into a directory and produce a success flag per
 * export plus an integer progress percentage. Uploads of several files to one server run
 * concurrently and return one result per file carrying its upload id. No state is kept between
 * calls beyond the file-transfer dependency.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common.FileTransferring;
using Client.Common.Firmware;
using CA.Core.FileSystem;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;

namespace Client.Management.Firmware.Private.Upgrade
{
    public class FirmwareTransferService : IFirmwareTransferService
    {
        private readonly IFileTransfer fileTransfer;

        public FirmwareTransferService(IFileTransfer fileTransfer)
        {
            this.fileTransfer = fileTransfer;
        }

        /// <summary>
        /// Validates the arguments, then downloads each export in list order. A false success is
        /// recorded and the loop continues, but a thrown non-fatal exception deletes the partial
        /// file and rethrows, which ends the batch. An empty list returns empty results.
        /// </summary>
        public async Task<IReadOnlyList<ExportFirmwareResultDto>> DownloadFromServerAsync(
            ServerId serverId,
            IList<ExportFirmwareDto> exports,
            string directoryPath,
            Action<int> reportProgress,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(exports);
            Parameter.RequiresNotNullOrWhiteSpace(directoryPath);
            Parameter.RequiresNotNull(reportProgress);

            Log.Info("Starting DownloadFromServer.");

            var results = new List<ExportFirmwareResultDto>();

            for (int index = 0; index < exports.Count; index++)
            {
                ct.ThrowIfCancellationRequested();

                var export = exports[index];
                // The file name comes from FirmwareInfoModel.GetImportTempPath, built from the
                // export's version and hardware ids.
                var filePath = Path.Combine(directoryPath, GetFirmwareFileName(export));

                try
                {
                    var success = await fileTransfer.TryDownloadFileAsync(serverId, export.FileHandle, filePath, ct);
                    results.Add(new ExportFirmwareResultDto(export.HardwareIds, export.FirmwareVersion, success));

                    // Integer percentage of exports finished; with 3 exports it reports 33, 66 and
                    // then 100.
                    reportProgress(100 * (index + 1) / exports.Count);

                    Log.Info(string.Format(CultureInfo.InvariantCulture,
                        "DownloadFromServer: Firmware ({0}/{1}), Version=\"{2}\", hwIds=\"{3}\", FilePath=\"{4}\", Success={5}.",
                        index + 1, exports.Count, export.FirmwareVersion, string.Join(",", export.HardwareIds), filePath,
                        BoolToYesNo(success)));
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // Removes whatever was written for this export before the exception ends the
                    // whole batch.
                    FileUtilities.TryDelete(filePath);
                    throw;
                }
            }

            if (exports.Count == 0)
            {
                Log.Info("DownloadFromServer: Zero (0) firmwares to download. No work needs to be done.");
            }

            return results;
        }

        /// <summary>
        /// Starts one upload per path at once and waits for all of them, so results arrive in
        /// completion order, not input order. If any upload throws, WhenAll rethrows after all have
        /// finished and the collected results are not returned.
        /// </summary>
        public async Task<IList<ImportFirmwareResultDto>> UploadToServerAsync(ServerId serverId, IList<string> importableFirmwareFilePaths, CancellationToken ct)
        {
            Parameter.RequiresNotNull(importableFirmwareFilePaths);

            Log.Info("Starting UploadToServer (imported).");

            var results = new List<ImportFirmwareResultDto>();
            var tasks = new List<Task>();

            foreach (var filePath in importableFirmwareFilePaths)
            {
                tasks.Add(UploadFirmwareAsync(serverId, filePath, ct, results));
            }

            await Task.WhenAll(tasks);

            if (importableFirmwareFilePaths.Count == 0)
            {
                Log.Info("UploadToServer (imported): Zero (0) firmwares to upload. No work needs to be done.");
            }

            return results;
        }

        /// <summary>
        /// Uploads a single firmware file with fileTransfer.TryUploadFileAsync and adds the outcome to the given results.
        /// </summary>
        /// <param name="serverId">The device's server id</param>
        /// <param name="filePath">The file path of the firmware file to upload</param>
        /// <param name="ct">A given cancellation token</param>
        /// <param name="results">A list containing all gathered results</param>
        private async Task UploadFirmwareAsync(ServerId serverId, string filePath, CancellationToken ct, List<ImportFirmwareResultDto> results)
        {
            var uploadId = await fileTransfer.TryUploadFileAsync(serverId, filePath, ct);
            // Uploads complete concurrently and List is not thread-safe, so each add is serialized
            // on the results list itself.
            lock (results)
            {
                results.Add(new ImportFirmwareResultDto(serverId, filePath, uploadId));
            }

            // An empty Guid from TryUploadFileAsync is treated as a failed upload.
            Log.Info("UploadToServer (imported): FilePath=\"{0}\", Success={1}.", filePath, BoolToYesNo(uploadId != Guid.Empty));
        }

        private static string GetFirmwareFileName(ExportFirmwareDto firmware)
        {
            return FirmwareInfoModel.GetImportTempPath(firmware.FirmwareVersion, firmware.HardwareIds);
        }

        private static string BoolToYesNo(bool value)
        {
            return value ? "Yes" : "No";
        }
    }
}
