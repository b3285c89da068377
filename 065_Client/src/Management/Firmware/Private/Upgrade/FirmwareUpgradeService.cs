/*
 * Upgrades firmware on a set of devices through the servers that manage them. UpgradeAsync rejects
 * duplicate device IDs and hands a materialized list to UpgradeInternalAsync. That method starts
 * firmware exports on servers and moves the exported files to the client, while in parallel it
 * downloads other firmware from the internet. It creates one client job for each server the filter
 * service selects, and every job gets the shared download progress and the combined
 * transfer/download task. The upgrade command is sent to all jobs and awaited, but the rest of the
 * upgrade runs unawaited. Cleanup deletes local files and disposes the jobs when the upgrade ends,
 * or when sending the upgrade command fails.
 */
namespace Client.Management.Firmware.Private.Upgrade
{
    using CA.Core.FileSystem;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Web.Firmware;

    using CA.Core.IO;

    using Client.Common.Firmware;

    using WindowsClientApi.Common.LongRunning;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    using UpgradeDto = WindowsClientApi.DeviceHandling.UpgradeFirmware.UpgradeDto;

    internal class FirmwareUpgradeService : IFirmwareUpgradeService
    {
        private readonly IFirmwareService firmwareService;

        private readonly IServerInformationService serverInformationService;

        private readonly IServerFirmwareService serverFirmwareService;

        /// <summary>
        /// Decides which servers get jobs, which firmware is fetched from each server, which
        /// firmware comes from the internet, and what each server upgrades.
        /// </summary>
        private readonly IUpgradeInfoFilterService filterService;

        /// <summary>
        /// Builds one job from its parameters and is called once for each server ID in
        /// CreateUpgradeFirmwareJobs.
        /// </summary>
        private readonly Func<UpgradeFirmwareClientJobParameters, IUpgradeFirmwareClientJob> clientJobProvider;

        public FirmwareUpgradeService(
            IFirmwareService firmwareService,
            IServerInformationService serverInformationService,
            IServerFirmwareService serverFirmwareService,
            IUpgradeInfoFilterService filterService,
            Func<UpgradeFirmwareClientJobParameters, IUpgradeFirmwareClientJob> clientJobProvider)
        {
            this.firmwareService = firmwareService;
            this.serverInformationService = serverInformationService;
            this.serverFirmwareService = serverFirmwareService;
            this.filterService = filterService;
            this.clientJobProvider = clientJobProvider;
        }

        public Task UpgradeAsync(IEnumerable<UpgradeInfo> upgrades, CancellationToken ct)
        {
            // The sequence is enumerated here, again by Count and again by ToList. For example,
            // upgrades for devices A, B and A give 2 distinct against 3 total, so
            // Parameter.Requires fails before any work starts.
            var numberOfDistinctDevices = upgrades.Distinct((val1, val2) => val1.DeviceId == val2.DeviceId).Count();
            var numberOfDevices = upgrades.Count();
            Parameter.Requires(
                numberOfDistinctDevices == numberOfDevices,
                "Duplicate devices are not allowed");

            return Log.Context(
                () =>
                {
                    Log.Info("Starting firmware upgrades.");
                    return this.UpgradeInternalAsync(upgrades.ToList(), ct);
                });
        }

        private async Task UpgradeInternalAsync(IReadOnlyList<UpgradeInfo> upgrades, CancellationToken ct)
        {
            var exportFirmwareParameters = await this.InitiateTransferFirmwareFromServerToClientAsync(upgrades, ct);
            // Only exports that actually started are transferred. For example, 3 exports with 2
            // started log "2/3". No warning is logged when no export was needed, because the
            // length is then 0.
            var parameters = exportFirmwareParameters.Where(p => p.IsStarted).ToArray();
            if (exportFirmwareParameters.Length != 0 && parameters.Length != exportFirmwareParameters.Length)
            {
                Log.Warn(
                    "Only {0}/{1} firmware export jobs were successfully started.",
                    parameters.Count(),
                    exportFirmwareParameters.Count());
            }

            // The transfer and the download both start here and are not awaited in this method.
            // Their combined task goes to every job as its download task.
            var firmwareTransferTask = this.TransferFirmwareFromServerToClientAsync(parameters);
            var downloadProgress = new Telvonex.Core.Threading.Progress<int>();
            var downloadTask = this.DownloadFirmwareFromTelvonexToClientAsync(upgrades, downloadProgress);
            var allTask = Task.WhenAll(firmwareTransferTask, downloadTask);

            var upgradeJobs = this.CreateUpgradeFirmwareJobs(upgrades, downloadProgress, allTask, ct);

            // first send upgrade command to all servers
            try
            {
                // Every job must accept the upgrade command before the unawaited phase begins. If
                // any start fails, files are deleted and all jobs are disposed before the
                // exception is rethrown.
                await upgradeJobs.Parallel(job => job.StartUpgradeOnServerAsync(ct));
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Cleanup(upgrades, upgradeJobs);
                throw;
            }

            // we don't wait for the upgrade to finish, to get the upgrade end status
            UpgradeFirmwaresAsync(upgrades, upgradeJobs).FailOnFaulted();
        }

        private IList<IUpgradeFirmwareClientJob> CreateUpgradeFirmwareJobs(
            IEnumerable<UpgradeInfo> upgrades, 
            Telvonex.Core.Threading.Progress<int> downloadProgress, 
            Task downloadTask, 
            CancellationToken ct)
        {
            Log.Info("Creating firmware upgrade jobs.");

            var serversToCreateJobsOn = this.filterService.GetServersToCreateJobsOn(upgrades);

            IList<IUpgradeFirmwareClientJob> jobs = new List<IUpgradeFirmwareClientJob>();
            foreach (var serverId in serversToCreateJobsOn)
            {
                // Cancellation is checked before each job is created.
                ct.ThrowIfCancellationRequested();
                var upgradeVersionsToUpgradeDevicesToForServer = this.filterService.GetServerUpgrades(serverId, upgrades);
                var upgradeFirmwareClientJobParameters = new UpgradeFirmwareClientJobParameters(
                    serverId,
                    downloadProgress,
                    upgradeVersionsToUpgradeDevicesToForServer,
                    downloadTask);
                var job = this.clientJobProvider.Invoke(upgradeFirmwareClientJobParameters);
                jobs.Add(job);
            }

            return jobs;
        }

        private static async Task UpgradeFirmwaresAsync(
            IEnumerable<UpgradeInfo> upgrades,
            IEnumerable<IUpgradeFirmwareClientJob> upgradeJobs)
        {
            try
            {
                // Invalid job handles, communication failures and cancellation are logged and
                // swallowed. Any other exception faults the task, which is observed by
                // FailOnFaulted.
                await upgradeJobs.Parallel(job => job.UpgradeOnServerAsync());
            }
            catch (InvalidJobHandleException e)
            {
                Log.Warn("System reported invalid job handle: {0}.", e);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Upgrade firmware failed: {0}", e);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Upgrade firmware task canceled");
            }
            finally
            {
                // Runs on success and on every failure, so files are deleted and jobs are disposed
                // exactly once on this path.
                Cleanup(upgrades, upgradeJobs);
            }
        }

        private static void Cleanup(IEnumerable<UpgradeInfo> upgrades, IEnumerable<IUpgradeFirmwareClientJob> jobs)
        {
            foreach (var upgradeInfo in upgrades)
            {
                // Firmware already in DownloadedFirmware status keeps its file. Every other
                // firmware with a non-blank LocalPath has its file deleted, whether or not that
                // file was used.
                if (upgradeInfo.Firmware.FirmwareInfoDto.FirmwareStatus != FirmwareStatusDto.DownloadedFirmware
                    && !string.IsNullOrWhiteSpace(upgradeInfo.Firmware.LocalPath))
                {
                    FileUtilities.TryDelete(upgradeInfo.Firmware.LocalPath);
                }
            }

            foreach (var job in jobs)
            {
                job.Dispose();
            }
        }

        private async Task DownloadFirmwareFromTelvonexToClientAsync(IEnumerable<UpgradeInfo> upgrades, Telvonex.Core.Threading.Progress<int> downloadProgress)
        {
            // When nothing needs downloading, the method returns without reporting any progress.
            var firmwaresToDownload = this.filterService.GetFirmwaresDownloadableFromInternet(upgrades).ToList();
            if (!firmwaresToDownload.Any())
            {
                return;
            }

            Log.Info(
                "Downloads {0} firmwares: {1}", 
                firmwaresToDownload.Count, 
                string.Join(", ", firmwaresToDownload.Select(f => f.FirmwareInfoDto.Version)));

            var numberOfDownloads = firmwaresToDownload.Count;
            var numberOfSuccesses = 0;
            var i = 0;
            foreach (var info in firmwaresToDownload)
            {
                try
                {
                    // Creates or overwrites the file at LocalPath with a 4000-byte buffer and
                    // asynchronous I/O.
                    using (var fileStream = File.Create(info.LocalPath, 4000, FileOptions.Asynchronous))
                    {
                        // Report progress in whole percents
                        var numberOfCompleted = i;
                        var lastReportedProgress = -1;
                        var progress = new Progress<double>(
                            v =>
                                {
                                    // Combines the completed files and the current file's value
                                    // into an overall percent. For example, with 4 downloads,
                                    // index 1 and v = 0.5, the result is (0.5 + 1) / 4 * 100 =
                                    // 37.5, which truncates to 37. Only values higher than the
                                    // last one reported for this file are passed on.
                                    var overallProgress = (int)((v + numberOfCompleted) / numberOfDownloads * 100.0);
                                    if (overallProgress > lastReportedProgress)
                                    {
                                        lastReportedProgress = overallProgress;
                                        downloadProgress.Report(lastReportedProgress);
                                    }
                                });
                        // The caller's token is not passed on, so cancellation does not stop a
                        // download in progress.
                        await
                            this.firmwareService.DownloadFirmwareAsync(
                                info.FirmwareInfoDto.DownloadPath,
                                fileStream,
                                progress,
                                CancellationToken.None);

                        numberOfSuccesses++;
                        Log.Info("Successfully downloaded {0}", info.FirmwareInfoDto.DownloadPath);
                    }
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Info(
                        "Failed to download {0} ({1}): {2}", 
                        info.FirmwareInfoDto.FirmwareVersion, 
                        string.Join(", ", info.FirmwareInfoDto.HardwareIds),
                        e.Message);
                    FileUtilities.TryDelete(info.LocalPath);
                }

                // The counter advances after failures too, so a failed file still counts as
                // completed in the progress base.
                i++;
            }

            Log.Info("Successfully downloaded {0} of {1} firmwares", numberOfSuccesses, firmwaresToDownload.Count);
        }

        private async Task<ExportFirmwareParameters[]> InitiateTransferFirmwareFromServerToClientAsync(
            IEnumerable<UpgradeInfo> upgrades, 
            CancellationToken ct)
        {
            var tasks = new List<Task<ExportFirmwareParameters>>();
            // The same list instance is passed to the filter for every server, so its contents are
            // shared across all the per-server calls.
            var firmwaresToExportFromServer = new List<FirmwareInfoModel>();

            // tell all servers to export firmware
            var serverIds = this.serverInformationService.GetAllServerIds().ToList();

            foreach (var serverId in serverIds)
            {
                ct.ThrowIfCancellationRequested();
                var firmwaresToDownload = this.filterService.GetFirmwaresToDownloadFromServer(serverId, upgrades, firmwaresToExportFromServer);
                if (firmwaresToDownload.Any())
                {
                    Log.Info(
                        "Import {0} firmwares from server {1}: {2}",
                        firmwaresToDownload.Count,
                        serverId,
                        string.Join(", ", firmwaresToDownload.Select(f => f.FirmwareInfoDto.Version + "(" + string.Join(", ", f.FirmwareInfoDto.HardwareIds) + ")")));

                    var task = this.serverFirmwareService.TryStartRetrieveFirmwaresFromServerAsync(firmwaresToDownload, serverId, ct);
                    tasks.Add(task);
                }
            }

            try
            {
                // Waits for every export start. If any fails, the jobs of exports that did
                // complete are disposed before the exception is rethrown.
                var transferFirmwareFromServerToClientParameters = await Task.WhenAll(tasks);
                return transferFirmwareFromServerToClientParameters;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                foreach (var task in tasks.Where(task => task.Status == TaskStatus.RanToCompletion))
                {
                    // Awaiting a task that already ran to completion returns its result
                    // immediately.
                    var upgradeFirmware = await task;
                    upgradeFirmware.ClientJob.Dispose();
                }

                throw;
            }
        }

        private async Task TransferFirmwareFromServerToClientAsync(ExportFirmwareParameters[] parameters)
        {
            // export firmware for all servers on different threads
            var transferTasks = new List<Task>();

            var serverIds = this.serverInformationService.GetAllServerIds().ToList();

            foreach (var serverId in serverIds)
            {
                // Takes at most one export per server. Servers without a started export are
                // skipped.
                var exportFirmwareContext = parameters.FirstOrDefault(p => p.ServerId == serverId);
                if (exportFirmwareContext != null)
                {
                    var transferTask = this.serverFirmwareService.RetrieveFirmwaresFromServerAsync(exportFirmwareContext);
                    transferTasks.Add(transferTask);
                }
            }

            // wait for all export firmwares
            await Task.WhenAll(transferTasks);
            Log.Info("Succesfully imported all firmwares from servers");
        }
    }
}
