/*
 * Downloads firmware files from the MyTelvonex web site and refreshes the firmware lists held on
 * the servers, with list work shown behind a progress display. Both public list methods share
 * UpdateFirmwareListOnServersAsync, which settles online or offline mode, gets MyTelvonex
 * credentials from the server or from the user, and then hands off to the update-list service.
 * Downloading first turns each FirmwareInfo into a DownloadFirmware. It then fetches the files one
 * by one on a long-running task through the web firmware service, reporting percentage progress
 * and stopping at the first web failure or at cancellation.
 */
namespace Client.Common.Firmware.Private {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using CA.Core.IO;
    using CA.Core.FileSystem;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.Web;
    using WindowsClientApi.Common.MyTelvonex.Dtos;
    using WindowsClientApi.DeviceHandling.Firmware;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    /// <summary>
    /// Takes care of retrieving firmware from the TELVONEX webs site (MyTelvonex) and also retrieving firmware lists from the TELVONEX webs site (MyTelvonex)
    /// and the server.
    /// </summary>
    internal class TelvonexFirmwareService : ITelvonexFirmwareService {
        private readonly IUpdateFirmwareListService updateFirmwareListService;
        private readonly IFirmwareListService firmwareListService;
        private readonly IProgressService progressService;
        /// <summary>
        /// Resolved on first use through Value, which happens only in the list update path; the
        /// download path never touches it.
        /// </summary>
        private readonly Lazy<IFirmwareSettingsService> firmwareSettingsService;
        private readonly Telvonex.Web.Firmware.IFirmwareService webFirmwareService;

        public TelvonexFirmwareService(IUpdateFirmwareListService updateFirmwareListService, IFirmwareListService firmwareListService, IProgressService progressService, Lazy<IFirmwareSettingsService> firmwareSettingsService, Telvonex.Web.Firmware.IFirmwareService webFirmwareService) {
            this.updateFirmwareListService = updateFirmwareListService;
            this.firmwareListService = firmwareListService;
            this.progressService = progressService;
            this.firmwareSettingsService = firmwareSettingsService;
            this.webFirmwareService = webFirmwareService;
        }

        /// <summary>
        /// Requires a non-null, non-empty list. Without an account the task only logs a warning and
        /// downloads nothing.
        /// </summary>
        public Task RetrieveFirmwaresFromInternetAsync(IList<FirmwareInfo> toDownload, MyTelvonexAccountDto account, Telvonex.Core.Threading.IProgress<int> progress, CancellationToken ct) {
            Parameter.RequiresNotNull(toDownload);
            Parameter.Requires(toDownload.Any());

            var firmwaresToDownload = GetFirmwaresDownloadableFromInternetAsDownloadFirmware(toDownload);
            return LongRunningTask.Run(() => {
                if (account != null) {
                    DownloadFirmwaresFromTelvonex(firmwaresToDownload, account, progress, ct);
                } else {
                    Log.Warn("No telvonex credentials to use when downloading firmware");
                }

                return firmwaresToDownload;
            }, ct);
        }

        /// <summary>
        /// Uses the caller's online flag instead of the server's stored mode, and returns the cache
        /// time the update service holds once the update finishes.
        /// </summary>
        public async Task<DateTime?> UpdateFirmwareListAsync(IViewModelBase owner, string title, bool isOnline) {
            var dateTime = await progressService.ShowProgressAsync(owner, async (progress, ct) => {
                // hack: set the Title before setting the message to "Checking for new firmware" (localization issues in Excel)
                progress.Title = title;
                progress.Message = Properties.Resources.CheckForNewFirmwareCommand_FirmwareList_Message;
                progress.AddErrorMessage<Exception>(Properties.Resources.CheckForNewFirmwareCommand_FirmwareList_Message_Failed);
                await UpdateFirmwareListOnServersAsync(isOnline, progress, owner, ct);
                return updateFirmwareListService.CacheTime;
            });

            return dateTime;
        }

        public async Task<IEnumerable<LatestFirmwaresDto>> UpdateAndRetrieveFirmwareListAsync(IViewModelBase owner, string title, IEnumerable<ModelDto> models) {
            var firmwareLists = await progressService.ShowProgressAsync(owner, TimeSpan.Zero, async (progress, ct) => {
                // hack: set the Title before setting the message to "Checking for new firmware" (localization issues in Excel)
                progress.Title = title;
                progress.Message = Properties.Resources.CheckForNewFirmwareCommand_FirmwareList_Message;
                progress.AddErrorMessage<Exception>(Properties.Resources.CheckForNewFirmwareCommand_FirmwareList_Message_Failed);

                // Passing null makes the helper read both the online mode and the account from the
                // server's firmware settings.
                await UpdateFirmwareListOnServersAsync(null, progress, owner, ct);

                // The latest lists are fetched only after the server update has finished, using
                // the progress display's token.
                return await firmwareListService.GetLatestFirmwareListAsync(models, ct);
            });

            return firmwareLists;
        }

        /// <summary>
        /// There are three cases. Null reads mode and account from the server settings, true reads
        /// only the stored identity, and false leaves the account null. Example: with true and no
        /// stored identity, the user is asked for an account, and if the dialog returns null the
        /// method returns without updating any server.
        /// </summary>
        private async Task UpdateFirmwareListOnServersAsync(bool? isOnline, IProgressViewModel progress, IViewModelBase owner, CancellationToken ct) {
            MyTelvonexAccountDto account = null;
            if (!isOnline.HasValue) {
                var dto = await firmwareSettingsService.Value.GetFirmwareSettingsAsync(ct);
                isOnline = dto.IsOnlineMode;
                account = dto.Account;
            } else if (isOnline == true) {
                account = await firmwareSettingsService.Value.GetTelvonexIdentityAsync();
            }

            if (isOnline == true && account == null) {
                // The progress stays hidden while the account dialog is open and is shown again
                // only if the user supplies an account; on cancel it is still hidden when this
                // method returns.
                progress.Hide();
                account = await firmwareSettingsService.Value.ShowMyTelvonexAccountDialogAsync(owner);
                if (account == null) {
                    return;
                }

                progress.Show();
                // The entered account is stored on the server before the list update uses it.
                await firmwareSettingsService.Value.SetTelvonexIdentityAsync(account);
            }

            await updateFirmwareListService.UpdateFirmwareListOnServersAsync(account, isOnline.Value, ct);
        }

        /// <summary>
        /// Maps each entry one to one to a DownloadFirmware whose FirmwareDto carries only the
        /// model, version and URL, with the other fields null or default. LocalPath becomes the
        /// target path and may be null.
        /// </summary>
        private static IList<DownloadFirmware> GetFirmwaresDownloadableFromInternetAsDownloadFirmware(IEnumerable<FirmwareInfo> firmwares) {
            return firmwares
                .Select(firmware => new DownloadFirmware(new FirmwareDto(null, null, firmware.Model, firmware.Version, null, firmware.Url, default(FirmwareStatusDto)), firmware.LocalPath))
                .ToList();
        }

        /// <summary>
        /// Downloads sequentially, checking before each item whether ct is cancelled or an earlier
        /// item failed. A download already under way is interrupted only through the token passed
        /// to the web call.
        /// </summary>
        private void DownloadFirmwaresFromTelvonex(IEnumerable<DownloadFirmware> firmwaresToDownload, MyTelvonexAccountDto identity, Telvonex.Core.Threading.IProgress<int> progress, CancellationToken ct) {
            Log.Info("FirmwareDownloaderService: Starting to download firmwares.");
            var downloadedFirmwares = new List<DownloadFirmware>();
            var success = true;
            var counter = 0;
            foreach (var item in firmwaresToDownload) {
                counter++;
                if (ct.IsCancellationRequested) {
                    break;
                }

                if (!success) {
                    break;
                }

                var firmware = item.Firmware;
                // Without a target path, a new temporary file is created and then overwritten by
                // File.Create.
                var localFilePath = item.FilePath ?? Path.GetTempFileName();

                var firmwareInfo = new Telvonex.Web.Firmware.FirmwareInfo(firmware.FirmwareVersion, firmware.Url.OriginalString);

                string errorMessage = null;
                try {
                    var credential = new NetworkCredential(identity.UserName, identity.Password);
                    // Result blocks this background thread until the download ends and wraps any
                    // failure in an AggregateException, which is why the catch inspects
                    // InnerException.
                    using (var firmwareSourceStream = webFirmwareService.DownloadFirmwareAsync(credential, firmwareInfo, ct).Result) {
                        using (var fs = File.Create(localFilePath)) {
                            firmwareSourceStream.CopyTo(fs);
                        }
                    }

                    // The integer math runs before the double conversion: item 2 of 3 gives 200 /
                    // 3 = 66, which is reported as 66. Progress is reported only after a
                    // successful download.
                    double progressValue = counter * 100 / firmwaresToDownload.Count();
                    progress.Report((int)Math.Floor(progressValue));
                    downloadedFirmwares.Add(new DownloadFirmware(firmware, localFilePath));
                } catch (AggregateException e) {
                    // Invalid credentials delete the files of all earlier successful downloads and
                    // end the loop.
                    if (e.InnerException is InvalidCredentialsWebException) {
                        FileUtilities.TryDelete(downloadedFirmwares.Select(downloadFirmware => downloadFirmware.FilePath));
                        downloadedFirmwares = null;
                        success = false;
                        errorMessage = e.Message;
                    } else if (e.InnerException is TelvonexWebException) {
                        FileUtilities.TryDelete(localFilePath);
                        success = false;
                        errorMessage = e.Message;
                    } else {
                        // Any other failure is rethrown and faults the returned task.
                        throw;
                    }
                }

                // Logged for every attempted item, successful or not, as counter out of the total
                // count.
                Log.Info(() => string.Format(CultureInfo.InvariantCulture, "FirmwareDownloaderService: Firmware ({0}/{1}), Version=\"{2}\", CompatibleModel=\"{3}\", Url=\"{4}\", Status={5}, ErrorMessage=\"{6}\"", counter, firmwaresToDownload.Count(), firmware.FirmwareVersion, firmware.CompatibleModel, firmware.Url, success, errorMessage));
            }

            // Cancellation is seen between items, then logged and turned into an
            // OperationCanceledException.
            if (ct.IsCancellationRequested) {
                Log.Info("FirmwareDownloaderService: Aborted downloading of firmwares.");
                ct.ThrowIfCancellationRequested();
            }

            if (!firmwaresToDownload.Any()) {
                Log.Info("FirmwareDownloaderService: Zero (0) firmwares to download. No work needs to be done.");
            }
        }
    }
}
