/*
 * Downloads the firmware files a set of upgrades needs into the temp folder, uploads them to the
 * servers that need them, and then deletes local copies that are no longer required. Downloads
 * come from each connected server, where the firmware facade makes the files available and the
 * transfer service fetches them. At the same time, files are downloaded from the internet through
 * the firmware service, and all progress is merged into one percentage. A download failure other
 * than cancellation is only logged, so the upload phase still runs with whichever files reached
 * the disk. Uploads run per server in parallel, each under that server's own token, and their
 * results form the task result.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Web.Firmware;
using Client.Application.Jobs;
using Client.Common;
using Client.Common.Firmware;
using CA.Core.FileSystem;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;

namespace Client.Management.Firmware.Private.Upgrade
{
    internal class DownloadFirmwareFilesTask : ClientTaskBase<JobParameterDto, DownloadFirmwareClientTaskResultDto>
    {
        /// <summary>
        /// Upper bound in bytes passed as maximumLength to each internet download.
        /// </summary>
        private const long FirmwareMaxSize = 5_000_000_000;
        private readonly IFirmwareFacade firmwareFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IFirmwareTransferService firmwareTransferService;
        private readonly IUpgradeInfoFilterService filterService;
        private readonly IFirmwareService firmwareService;
        /// <summary>
        /// Grouped by ServerId, these decide the servers the task registers for, which files are
        /// uploaded where, and which local files may be deleted.
        /// </summary>
        private readonly IReadOnlyList<UpgradeInfo> upgrades;

        /// <summary>
        /// The base receives a fresh task id and the distinct server ids of the upgrades, so an
        /// empty upgrade list registers no servers.
        /// </summary>
        public DownloadFirmwareFilesTask(IReadOnlyList<UpgradeInfo> upgrades, IFirmwareService firmwareService, IUpgradeInfoFilterService filterService,
            IFirmwareTransferService firmwareTransferService, IServerInformationService serverInformationService, IFirmwareFacade firmwareFacade)
            : base(Guid.NewGuid(), upgrades.GroupBy(u => u.ServerId).Select(u => u.Key).ToArray())
        {
            this.upgrades = upgrades;
            this.firmwareService = firmwareService;
            this.filterService = filterService;
            this.firmwareTransferService = firmwareTransferService;
            this.serverInformationService = serverInformationService;
            this.firmwareFacade = firmwareFacade;
        }

        /// <summary>
        /// Phases run in strict order, because uploads pick only files that already exist on disk.
        /// The linked token source covers only the download phase and is disposed before uploading;
        /// uploads use each server's own token instead. The results parameter is not read.
        /// </summary>
        protected override async Task<DownloadFirmwareClientTaskResultDto> PerformTaskAsync(IDictionary<ServerId, JobParameterDto> results, IDictionary<ServerId, CancellationToken> tokens)
        {
            using (var cts = new AndLinkedCancellationTokenSource(tokens.Values.ToArray()))
            {
                var token = cts.Token;
                await DownloadFirmwareFilesAsync(token);
            }

            var uploadFirmwareFilesToServersTask = await UploadFirmwareFilesToServersAsync(tokens);
            // Each distinct path is checked once for deletion, and only paths that appear in
            // upload results are considered.
            DeleteDownloadedFirmwareFiles(uploadFirmwareFilesToServersTask.Select(f => f.FilePath).Distinct());

            return new DownloadFirmwareClientTaskResultDto { FirmwareResults = uploadFirmwareFilesToServersTask };
        }

        private async Task DownloadFirmwareFilesAsync(CancellationToken ct)
        {
            try
            {
                var downloadTasks = new List<Task>();
                var firmwaresToDownload = new List<FirmwareInfoModel>();
                var exportPath = Path.GetTempPath();

                // Collect the progress from the different downloads
                var progressDictionary = new ConcurrentDictionary<ServerId, int>();

                // Each server with something to download gets its own concurrent task. Its
                // callback stores that server's latest percentage and reports the integer mean
                // over all entries so far: one server at 50 and the internet download at 100 give
                // 150 / 2 = 75.
                foreach (var serverId in serverInformationService.GetAllServerIds())
                {
                    ct.ThrowIfCancellationRequested();

                    if (filterService.GetFirmwaresToDownloadFromServer(serverId, upgrades, firmwaresToDownload).Any())
                    {
                        downloadTasks.Add(DownloadFromServerAsync(serverId, exportPath, firmwaresToDownload,
                            p =>
                            {
                                progressDictionary.AddOrUpdate(serverId, p, (id, i) => p);
                                ReportProgress(progressDictionary.Values.Sum() / progressDictionary.Count);
                            },
                            ct));
                    }
                }

                // Internet progress is stored under ServerId.Empty, so it counts as one more entry
                // in the same average.
                var downloadProgress = new Telvonex.Core.Threading.Progress<int>(p =>
                {
                    progressDictionary.AddOrUpdate(ServerId.Empty, p, (id, i) => p);
                    ReportProgress(progressDictionary.Values.Sum() / progressDictionary.Count);
                });

                // The call starts the internet download at once, so it runs alongside the server
                // downloads; WhenAll waits for all of them and surfaces a failure from any.
                downloadTasks.Add(DownloadFirmwareFromTelvonexAsync(downloadProgress, ct));

                await Task.WhenAll(downloadTasks);
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates, so PerformTaskAsync stops before uploading or deleting
                // anything.
                throw;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any other non-fatal failure, such as a missing firmware id or a failed transfer,
                // is logged and swallowed, and files that did finish stay on disk for upload.
                Log.Warn("Failed to download all the firmware files: {0}", ex);
            }
        }

        /// <summary>
        /// Asks the server to export the chosen firmwares by id, then downloads the resulting
        /// exports into exportPath, reporting the transfer service's percentage for this server.
        /// </summary>
        private async Task DownloadFromServerAsync(ServerId serverId, string exportPath,
            IReadOnlyList<FirmwareInfoModel> firmwares, Action<int> progress, CancellationToken ct)
        {
            Log.Info($"Import {firmwares.Count} firmwares from server {serverId}: " +
                     $"{string.Join(", ", firmwares.Select(f => f.FirmwareInfoDto.Version + "(" + string.Join(", ", f.FirmwareInfoDto.HardwareIds) + ")"))}");

            var exports = await firmwareFacade.MakeFirmwareFileAvailableAsync(
                firmwares.Select(f => new WindowsClientApi.Common.IdDto(serverId, f.FirmwareInfoDto.Id.Value)).ToList(), ct);

            await firmwareTransferService.DownloadFromServerAsync(serverId, exports.ToList(), exportPath, progress, ct);
        }

        /// <summary>
        /// Downloads the internet-available firmwares one at a time into each model's LocalPath and
        /// reports overall progress across all of them through downloadProgress.
        /// </summary>
        private async Task DownloadFirmwareFromTelvonexAsync(Telvonex.Core.Threading.Progress<int> downloadProgress, CancellationToken ct)
        {
            var firmwaresToDownload = filterService.GetFirmwaresDownloadableFromInternet(upgrades).ToList();

            // Returning early adds no ServerId.Empty entry, so the overall average covers server
            // downloads only.
            if (!firmwaresToDownload.Any())
            {
                return;
            }

            Log.Info($"Downloading {firmwaresToDownload.Count} firmwares: {string.Join(", ", firmwaresToDownload.Select(f => f.FirmwareInfoDto.FirmwareVersion))}");

            var numberOfCompleted = 0;
            var numberOfDownloads = firmwaresToDownload.Count;
            var numberOfSuccesses = 0;

            foreach (var info in firmwaresToDownload)
            {
                ct.ThrowIfCancellationRequested();

                // A missing id aborts the whole loop, so later firmwares are not downloaded while
                // earlier files remain.
                if (!info.FirmwareInfoDto.FirmwareId.HasValue)
                {
                    throw new Telvonex.Firmware.FirmwareInfo.FirmwareException("The firmware id is null");
                }

                var firmwareId = info.FirmwareInfoDto.FirmwareId.Value;

                try
                {
                    // File.Create overwrites any existing file at LocalPath.
                    using (var fileStream = File.Create(info.LocalPath, 4000, FileOptions.Asynchronous))
                    {
                        // Capture numberOfCompleted for progress reporting
                        var numberOfCompletedCopy = numberOfCompleted;
                        // Declared per file, so the rising-only check starts again with each
                        // download.
                        int lastReportedProgress = -1;

                        var fileDownloadProgress = new Progress<double>(v =>
                        {
                            // v is taken as the fraction of the current file. With 4 downloads, 2
                            // completed and v = 0.5, this gives (2.5 / 4) * 100 = 62.
                            int progress = (int)(((v + numberOfCompletedCopy) / numberOfDownloads) * 100);

                            // Only increases are reported, so repeated or late callbacks cannot
                            // move the bar backwards within one file.
                            if (progress > lastReportedProgress)
                            {
                                lastReportedProgress = progress;

                                downloadProgress.Report(lastReportedProgress);
                            }
                        });

                        // maximumLength caps the download at FirmwareMaxSize bytes.
                        await firmwareService.DownloadAsync(firmwareId, fileStream, fileDownloadProgress, ct, maximumLength: FirmwareMaxSize);
                        ++numberOfSuccesses;

                        // fileStream.Length is read before the stream is disposed and gives the
                        // bytes written.
                        Log.Info("Successfully downloaded id: {0} version: {1} size: {2} bytes",
                            firmwareId, info.FirmwareInfoDto.FirmwareVersion, fileStream.Length);
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // The partial file is removed so the upload step, which checks only
                    // File.Exists, cannot pick it up; the rethrow ends the remaining internet
                    // downloads.
                    FileUtilities.TryDelete(info.LocalPath);
                    throw;
                }

                // Incremented only after a success, so the next file's progress starts from the
                // correct base.
                ++numberOfCompleted;
            }

            Log.Info("Successfully downloaded {0} of {1} firmwares", numberOfSuccesses, firmwaresToDownload.Count);
        }

        /// <summary>
        /// Uploads, per server, the distinct existing local files that its upgrades reference;
        /// servers run in parallel and their results are flattened into one list.
        /// </summary>
        private async Task<IReadOnlyList<ImportFirmwareResultDto>> UploadFirmwareFilesToServersAsync(IDictionary<ServerId, CancellationToken> tokens)
        {
            var upgradeUploadTasks = new List<Task<IList<ImportFirmwareResultDto>>>();
            // Reports a fixed 10 percent when the upload phase starts, whatever the download
            // progress reached.
            ReportProgress(10);

            foreach (var serverUpgrades in upgrades.GroupBy(u => u.ServerId).ToList())
            {
                // Distinct avoids uploading one file twice when several upgrades on a server share
                // it, and File.Exists drops firmwares whose download failed or never ran.
                var firmwareFilePaths = serverUpgrades.ToList().Select(upgrade => upgrade.Firmware.LocalPath).Distinct().Where(File.Exists).ToList();

                // A server with no entry in tokens uploads with CancellationToken.None.
                upgradeUploadTasks.Add(
                    UploadToServerAsync(
                        serverUpgrades.Key,
                        firmwareFilePaths!,
                        tokens.TryGetValue(serverUpgrades.Key, out CancellationToken token) ? token : CancellationToken.None));
            }

            return (await Task.WhenAll(upgradeUploadTasks)).SelectMany(r => r).ToList();
        }

        /// <summary>
        /// A failure is reported against its own server and yields an empty result, so it does not
        /// fail the other servers' uploads.
        /// </summary>
        private async Task<IList<ImportFirmwareResultDto>> UploadToServerAsync(ServerId serverId, List<string> importableFirmwareFilePaths, CancellationToken ct)
        {
            try
            {
                return await firmwareTransferService.UploadToServerAsync(serverId, importableFirmwareFilePaths, ct);
            }
            catch (System.Exception e) when (e.IsNotFatal())
            {
                ReportException(e, serverId);
            }

            return new List<ImportFirmwareResultDto>();
        }

        /// <summary>
        /// Deletes a file unless some upgrade using it has a status other than NewFirmware or
        /// FirmwareUploadedToServer; a path used by no upgrade is deleted too. A failure is logged
        /// per file, so the remaining files are still tried.
        /// </summary>
        private void DeleteDownloadedFirmwareFiles(IEnumerable<string> filePaths)
        {
            foreach (var firmwareFile in filePaths)
            {
                try
                {
                    if (!upgrades.Where(f => f.Firmware.LocalPath == firmwareFile)
                        .Select(f => f.FirmwareStatus)
                        .ToList().Any(x =>
                            x is not FirmwareStatusDto.NewFirmware and not FirmwareStatusDto.FirmwareUploadedToServer))
                    {
                        File.Delete(firmwareFile);
                    }
                }
                catch (System.Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to delete firmware file '{firmwareFile}' due to an exception: {ex},");
                }
            }
        }
    }
}
