/*
 * Installs an ACAP application on a set of devices by grouping them per server and handing each
 * server a client-side upload task. InstallAsync shows a progress dialog and, for each server,
 * registers a ClientTask with the job scheduler, then asks the facade to start an install job that
 * refers to that task's id. The registered task's callback, UploadApplicationToServerAsync, gets
 * the application files (the user's own file, one downloaded file per needed architecture, or none
 * at all) and uploads them and any license keys. It returns the resulting handles as install data.
 * A null result at either upload stage means an upload failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Jobs;
using Client.Management.Acap.Private.UI;
using Client.Properties;
using CA.Core.Acap;
using CA.Core.Diagnostics;
using CA.Core.Properties;
using Telvonex.Core.Threading;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.Common;

namespace Client.Management.Acap.Private
{
    // Refactored encapsulation of acap applications installation.
    internal class AcapInstallation : IAcapInstallation
    {
        private readonly IAcapFacade acapFacade;
        /// <summary>
        /// Uploads local files to a server and returns Guid handles; both upload paths below treat
        /// Guid.Empty as a failed upload.
        /// </summary>
        private readonly IFileUploader applicationUploader;
        private readonly ICameraApplicationDownloadService downloadService;
        private readonly ITemporaryDirectoryService temporaryDirectoryService;
        private readonly IProgressService progressService;
        /// <summary>
        /// Holds each client task between registration and the server's install job;
        /// StartServerInstallationJobAsync registers before starting the job and unregisters only
        /// if starting fails.
        /// </summary>
        private readonly IClientJobScheduler jobScheduler;

        public AcapInstallation(IAcapFacade acapFacade, IFileUploader applicationUploader, ICameraApplicationDownloadService downloadService, ITemporaryDirectoryService temporaryDirectoryService, IProgressService progressService, IClientJobScheduler jobScheduler)
        {
            this.acapFacade = acapFacade;
            this.applicationUploader = applicationUploader;
            this.downloadService = downloadService;
            this.temporaryDirectoryService = temporaryDirectoryService;
            this.progressService = progressService;
            this.jobScheduler = jobScheduler;
        }

        // Starts the installation of the Acap application on cameras and encoders.
        public Task InstallAsync(InstallWizardState wizardState, IViewModelBase owner)
        {
            Parameter.RequiresNotNull(wizardState);
            Parameter.RequiresNotNull(owner);

            // OtherApplication has no built-in name, so the name entered in the wizard is used;
            // every other type takes its fixed name from AcapInfoFactory.
            var applicationName = wizardState.AcapType == AcapType.OtherApplication
                ? wizardState.ApplicationNiceName
                : AcapInfoFactory.GetAcapName(wizardState.AcapType);

            // Copied before the progress callback runs, so the grouping below works on the devices
            // selected at the time of the call.
            var devices = wizardState.DevicesToProceedInstallationOn.ToList();

            return progressService.ShowProgressWithTelemetryAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.AcapInstallation_Title;
                model.Message = Client.Properties.ResourcesExtension.FormatUI(Resources.AcapInstallation_Message, applicationName);

                var startJobTasks = new List<Task>();

                // One job per server: devices are grouped by the ServerId in their DeviceId, e.g.
                // three devices on server A and one on server B start two jobs.
                var devicesGroupedByServers = devices.GroupBy(d => d.DeviceId.ServerId).ToList();
                foreach (var group in devicesGroupedByServers)
                {
                    var serverId = (ServerId)group.Key;
                    var deviceList = group.ToList();
                    var task = StartServerInstallationJobAsync(serverId, deviceList, applicationName, wizardState.LocalApplicationFilePath, wizardState.AcapType, ct);
                    startJobTasks.Add(task);
                }
                // The per-server start calls run concurrently; this waits for all of them, and a
                // failure in any one faults the progress task.
                await Task.WhenAll(startJobTasks);

            }, UserInteractionTelemetryResources.StartingInstallation);
        }

        private async Task StartServerInstallationJobAsync(ServerId serverId,
            IReadOnlyList<InstallWizardDevice> devices,
            string applicationName,
            string localApplicationFilePath,
            AcapType acapType,
            System.Threading.CancellationToken progressCt)
        {
            var deviceIds = devices.Select(d => d.DeviceId).ToList();

            // The client task is bound to this server and captures only this server's devices, so
            // its callback uploads just what these devices need.
            var uploadAcapTask = new ClientTask<JobParameterDto, InstallAcapClientTaskResultDto>(serverId,
                    (data, ct) => UploadApplicationToServerAsync(data, devices, localApplicationFilePath, acapType, ct));

            // Registered before the server job is started, so the TaskId passed to the facade
            // already identifies a registered task.
            jobScheduler.RegisterClientTask(uploadAcapTask);

            try
            {
                await acapFacade.StartInstallJobAsync(deviceIds, uploadAcapTask.TaskId, applicationName, progressCt);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // If the server job could not be started, the registration is undone before
                // rethrowing; fatal exceptions bypass this cleanup.
                jobScheduler.UnRegisterClientTask(uploadAcapTask);
                throw;
            }
        }

        // Upload the application, license keys and start the installation.
        private async Task<InstallAcapClientTaskResultDto> UploadApplicationToServerAsync(ClientTaskData<JobParameterDto> data,
            IReadOnlyList<InstallWizardDevice> devices,
            string localApplicationFilePath,
            AcapType acapType,
            System.Threading.CancellationToken ct)
        {
            // Progress steps are fixed: 30 before the application files, 80 before the license
            // keys, and 100 once the install data is built.
            data.ReportProgress(30);
            List<AcapFileHandleDto> applicationFileHandles = await UploadApplicationFilesAsync(devices, localApplicationFilePath, acapType, data.ServerId, ct);
            // Null means an application file upload failed; the task then returns a null result
            // instead of install data.
            if (applicationFileHandles == null)
            {
                return null;
            }

            data.ReportProgress(80);
            List<LicenseKeyFileHandleDto> licenseKeyFileListItems = await TryUploadLicenseKeysAsync(data.ServerId, devices, ct);
            if (licenseKeyFileListItems == null)
            {
                return null;
            }

            var minimumDevelopmentVersion = AcapInfoFactory.GetMinimumEmbeddedDevelopmentVersion(acapType);
            // The install data carries the file handles per architecture, the license key handles
            // per device, the type DTO and the minimum embedded development version for that type.
            var installData = new InstallJobDataDto(applicationFileHandles, licenseKeyFileListItems, acapType.ToApplicationTypeDto(), minimumDevelopmentVersion);
            data.ReportProgress(100);

            return new InstallAcapClientTaskResultDto
            {
                InstallJob = installData
            };
        }

        /// <summary>
        /// Picks the file source per application type and returns one RetrievedAcapFile per
        /// architecture; a null LocalPath marks an architecture with no usable file.
        /// </summary>
        private async Task<IReadOnlyList<RetrievedAcapFile>> RetrieveFilesAsync(string localApplicationFilePath, AcapType acapType, IReadOnlyList<DeviceArchitectureDto> deviceArchitectures, System.Threading.CancellationToken ct)
        {
            switch (acapType)
            {
                case AcapType.OtherApplication:
                    return new List<RetrievedAcapFile> {
                        new RetrievedAcapFile(AcapArchitecture.None, localApplicationFilePath)
                    };
                case AcapType.Vmd4Application:
                case AcapType.Vmd2Application:
                    return await TryRetrieveByDownloadAsync(acapType, deviceArchitectures, ct);
                case AcapType.MetadataStreamingApplication:
                    // Metadata streaming needs no file, so a single entry with a null path is
                    // returned; UploadApplicationFilesAsync filters it out, uploads nothing and
                    // returns an empty handle list.
                    return new List<RetrievedAcapFile> {
                        new RetrievedAcapFile(AcapArchitecture.None, null)
                    };
                default:
                    throw Asserter.FailException("Unknown application type {0}", acapType);
            }
        }

        private async Task<IReadOnlyList<RetrievedAcapFile>> TryRetrieveByDownloadAsync(AcapType acapType, IReadOnlyList<DeviceArchitectureDto> deviceArchitectures, System.Threading.CancellationToken ct)
        {
            var architecturesToDownload = GetApplicationArchitecturesToDownload(acapType, deviceArchitectures);

            var localPaths = new Dictionary<AcapArchitecture, string>();
            // Architectures are downloaded one after another, each into its own temporary
            // directory; a failed download stores null rather than stopping the rest.
            foreach (var architecture in architecturesToDownload)
            {
                var localPath = await TryDownloadApplicationAsync(acapType, architecture, ct);
                localPaths[architecture] = localPath;
            }

            return localPaths.Select(pair => new RetrievedAcapFile(pair.Key, pair.Value)).ToList();
        }

        private static IReadOnlyList<AcapArchitecture> GetApplicationArchitecturesToDownload(AcapType acapType, IReadOnlyList<DeviceArchitectureDto> deviceArchitectures)
        {
            // Applications that run on any architecture need only one download, tagged None.
            if (AcapInfoFactory.IsAnyArchitecture(acapType))
            {
                return new[] { AcapArchitecture.None };
            }

            // Otherwise each device architecture maps to one application architecture and
            // duplicates are dropped, e.g. devices on Armv7hf, Armv7hf and Aarch64 give two
            // downloads: Armv7hf and Aarch64.
            return deviceArchitectures
                .Convert(Converter.GetApplicationArchitectureToDownload)
                .Distinct()
                .ToList();
        }

        private async Task<List<AcapFileHandleDto>> UploadApplicationFilesAsync(IReadOnlyList<InstallWizardDevice> deviceList, string localApplicationFilePath, AcapType acapType, ServerId serverId, System.Threading.CancellationToken ct)
        {
            IReadOnlyList<RetrievedAcapFile> retrievedApplicationFiles = await RetrieveFilesAsync(localApplicationFilePath, acapType, GetDeviceArchitecturesToDownloadFor(deviceList), ct);
            // Architectures whose file could not be retrieved are dropped here, so a single failed
            // download does not fail the whole upload; those architectures get no handle.
            var successfullyRetrievedApplicationFiles = retrievedApplicationFiles.Where(file => file.LocalPath != null).ToList();
            IReadOnlyList<string> filePaths = successfullyRetrievedApplicationFiles.Select(file => file.LocalPath).ToList();
            IReadOnlyList<Guid> applicationFileHandles = new List<Guid>();
            try
            {
                // With no files, as for metadata streaming, nothing is uploaded and the handle
                // list stays empty, which the check below accepts.
                if (successfullyRetrievedApplicationFiles.Any())
                {
                    applicationFileHandles = await applicationUploader.UploadFilesToServerAsync(serverId, filePaths, ct);
                }
            }
            finally
            {
                // Do not delete custom application since it is the one given by user, do not remove it
                if (!acapType.Equals(AcapType.OtherApplication))
                {
                    // Runs in the finally block, so each downloaded file's temporary directory is
                    // deleted whether the upload succeeded or threw.
                    filePaths.Where(path => path != null).ToList().ForEach(RemoveTemporaryLocalFile);
                }
            }

            // One Guid.Empty handle rejects the whole set of application files.
            bool hasFailed = applicationFileHandles.Any(handle => handle == Guid.Empty);
            if (hasFailed)
            {
                return null;
            }

            // Zip pairs files and handles by position, so the handles must come back in the same
            // order as filePaths; e.g. files [Armv7hf, Aarch64] with handles [g1, g2] give
            // (Armv7hf, g1) and (Aarch64, g2).
            return successfullyRetrievedApplicationFiles.Where(file => file.LocalPath != null)
                .Zip(applicationFileHandles, (retrievedApplicationFile, fileHandle) => new { retrievedApplicationFile, fileHandle })
                .Select(x => new AcapFileHandleDto(x.retrievedApplicationFile.Architecture.ToApplicationArchitectureDto(), x.fileHandle))
                .ToList();
        }

        private static List<DeviceArchitectureDto> GetDeviceArchitecturesToDownloadFor(IReadOnlyList<InstallWizardDevice> deviceList)
        {
            // Distinct keeps one entry per architecture even when many devices share it.
            return deviceList.Select(d => d.DeviceArchitecture).Distinct().ToList();
        }

        private async Task<List<LicenseKeyFileHandleDto>> TryUploadLicenseKeysAsync(ServerId serverId, IEnumerable<InstallWizardDevice> deviceList, System.Threading.CancellationToken ct)
        {
            // Only devices with a license key file path take part; if none have one, an empty list
            // is returned and the installation continues without keys.
            var devicesWithLicenseKeys = deviceList.Where(device => !string.IsNullOrEmpty(device.LicenseKeyFilePath));
            List<LicenseKeyFileHandleDto> licenseKeyFileListItems = new List<LicenseKeyFileHandleDto>();
            foreach (InstallWizardDevice device in devicesWithLicenseKeys)
            {
                // Keys are uploaded one at a time, and each handle is tied to its device's Id.
                Guid licenseKeyFileHandle = await applicationUploader.TryUploadFileToServerAsync(serverId, device.LicenseKeyFilePath, ct);
                licenseKeyFileListItems.Add(new LicenseKeyFileHandleDto(licenseKeyFileHandle, device.DeviceId.Id));
            }

            // A single failed key upload (Guid.Empty) discards all handles and returns null, which
            // stops UploadApplicationToServerAsync.
            bool hasFailed = licenseKeyFileListItems.Any(item => item.Handle == Guid.Empty);
            return hasFailed ? null : licenseKeyFileListItems;
        }

        // Downloads the Acap application to a new temporary local directory with the same file name
        // Returns the temporary local path, or null if no file exists for the architecture or the download fails
        private async Task<string> TryDownloadApplicationAsync(AcapType acapType, AcapArchitecture architecture, System.Threading.CancellationToken ct)
        {
            // SingleOrDefault also throws if more than one file info has this architecture.
            var applicationFileInfo = AcapInfoFactory.GetAcapFileInfo(acapType).SingleOrDefault(info => info.Architecture == architecture);
            if (applicationFileInfo == null)
            {
                Log.Warn($"No application file with architecture {architecture} found");
                return null;
            }

            // Each download gets its own temporary directory, which lets RemoveTemporaryLocalFile
            // delete the whole directory without touching other downloads.
            string temporaryLocalPath = CreateTemporaryFilePath(applicationFileInfo.FileName);

            try
            {
                // Only DownloadApplicationException is handled here; cancellation and any other
                // exception propagate to the caller.
                await downloadService.DownloadFileAsync(applicationFileInfo.DownloadUrl, temporaryLocalPath, ct);
            }
            catch (DownloadApplicationException e)
            {
                Log.Warn("Download application failed. {0}", e);
                RemoveTemporaryLocalFile(temporaryLocalPath);  //Remove the temporary file because the download failed to avoid cluttering the temporary directory
                return null;                                                       //In that way failed downloads do not accumulate in the temporary directory
            }

            return temporaryLocalPath;
        }

        private void RemoveTemporaryLocalFile(string temporaryLocalPath)
        {
            // NOTE System.IO.Path.GetDirectoryName(temporaryLocalPath) must be used as temporaryLocalPath is not a valid directory since the local filename with extenstion is appended to it
            // Expected behaviour: all directories and files in the temporary directory holding the file should be removed
            var temporaryLocalDirectory = System.IO.Path.GetDirectoryName(temporaryLocalPath);
            Log.Info("Deleting {0}", temporaryLocalDirectory);
            temporaryDirectoryService.DeleteDirectory(temporaryLocalDirectory);
        }
        
        private string CreateTemporaryFilePath(string fileName)
        {
            string temporaryDirectory = temporaryDirectoryService.CreateTemporaryDirectory();
            // The returned path ends in the file name, so cleanup must take its directory rather
            // than the path itself.
            return System.IO.Path.Combine(temporaryDirectory, fileName);
        }
    }
}
