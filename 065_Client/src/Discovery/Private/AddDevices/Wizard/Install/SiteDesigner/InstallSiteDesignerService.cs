/*
 * Installs discovered cameras on a server. Each camera's settings come from its chosen
 * site-designer template, or from the user's default camera configuration when none is chosen. The
 * service loads the server's disks and recording storages to pick a default storage per camera,
 * builds one install DTO per camera and gathers the distinct drives. It then starts a remote
 * installation that reports each camera through a callback. It polls until every camera has
 * reported or the server signals an unexpected finish, then turns what was collected into an
 * InstallationResult. The fields are reset at the start of each call, so they describe only the
 * latest call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Net;
using Client.Common.Cameras;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using CA.Core.Remoting;
using Client.Configuration.Discovery;
using Client.Discovery.Private.Storage;
using RecordingType = WindowsClientApi.Video.CameraInstallation.RecordingType;

namespace Client.Discovery.Private.AddDevices.Wizard.Install.SiteDesigner
{
    internal class InstallSiteDesignerService : IInstallSiteDesignerService
    {
        private readonly IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings;
        private readonly ICameraInstallationFacade cameraInstallationFacade;
        private readonly ICameraRecordingStorageFacade cameraRecordingStorageFacade;
        private readonly IDefaultStorageService defaultStorageService;
        private readonly IStorageService storageService;
        /// <summary>
        /// This is set only when the server reports an unexpected finish; otherwise it stays null
        /// and the result is built from installedCameras.
        /// </summary>
        private InstallationResult installationResult;
        /// <summary>
        /// The callback writes this and the polling loop reads it; it ends the wait even if not
        /// every camera has reported.
        /// </summary>
        private bool isInstallationComplete;
        /// <summary>
        /// This list also serves as the lock object for the callback.
        /// </summary>
        private readonly IList<CameraInstallationResultDto> installedCameras = new List<CameraInstallationResultDto>();

        public InstallSiteDesignerService(IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings,
            ICameraInstallationFacade cameraInstallationFacade,
            ICameraRecordingStorageFacade cameraRecordingStorageFacade,
            IDefaultStorageService defaultStorageService,
            IStorageService storageService)
        {
            this.defaultCameraConfigurationUserSettings = defaultCameraConfigurationUserSettings;
            this.cameraInstallationFacade = cameraInstallationFacade;
            this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;
            this.defaultStorageService = defaultStorageService;
            this.storageService = storageService;
        }

        public async Task<InstallationResult> InstallCamerasAsync(ServerId serverId,
            IEnumerable<IDiscoveredDeviceViewModel> cameras,
            IDictionary<string, WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto> schedules,
            CancellationToken ct)
        {
            // Resetting first keeps results from a previous call from counting toward this call's
            // completion or appearing in its result.
            isInstallationComplete = false;
            installedCameras.Clear();
            installationResult = null;

            var storages = await storageService.GetDisksAsync(serverId, ct);
            var recordingsStorages = await cameraRecordingStorageFacade.GetCameraRecordingsStorageAsync((ServerIdDto)serverId, ct);

            // This runs before the loop, which then asks the service for each camera's default
            // storage.
            defaultStorageService.Initialize(storages,
                recordingsStorages.ToArray());

            var camerasToInstall = new List<CameraToInstallDto>();

            foreach (IDiscoveredDeviceViewModel camera in cameras)
            {
                TimeSpan? keepForDays;
                RecordingType recordingType;
                IDictionary<RecordingType, string> recordingTypes;
                string description;
                RecordingProfileParametersDto recordingProfileParameters;
                

                // A null selection and the shared NullCamera instance, compared by reference, both
                // fall through to the user's default settings.
                if (camera.SelectedSiteDesignerCamera != null && camera.SelectedSiteDesignerCamera != SiteDesignerCamera.NullCamera)
                {
                    // A non-empty template name overwrites the camera view model's DisplayName in
                    // place, before the DTO is built from it.
                    if (!string.IsNullOrEmpty(camera.SelectedSiteDesignerCamera.Name))
                        camera.DisplayName = camera.SelectedSiteDesignerCamera.Name;
                    keepForDays = camera.SelectedSiteDesignerCamera.RetentionTime;
                    
                    // The recording type comes from the user defaults through GetRecordingType
                    // even when a template is selected; the template only adds its RecordingTypes
                    // map.
                    recordingType = GetRecordingType(camera);
                    
                    recordingTypes = camera.SelectedSiteDesignerCamera.RecordingTypes;
                    description = camera.SelectedSiteDesignerCamera.Description;
                    recordingProfileParameters = new RecordingProfileParametersDto((System.Guid)camera.Device.ServerId,
                        camera.SelectedSiteDesignerCamera.VideoEncoding,
                        camera.SelectedSiteDesignerCamera.Resolution,
                        camera.SelectedSiteDesignerCamera.Compression,
                        camera.SelectedSiteDesignerCamera.FrameRate,
                        camera.SelectedSiteDesignerCamera.UseAudio);
                }
                else
                {
                    keepForDays = defaultCameraConfigurationUserSettings.KeepForDays;
                    recordingType = GetRecordingType(camera);
                    recordingTypes = null;
                    description = string.Empty;
                    // Without a template, encoding, resolution, compression, frame rate and audio
                    // are all left null, and no recording type map or description is sent.
                    recordingProfileParameters = new RecordingProfileParametersDto((System.Guid)camera.Device.ServerId,
                        null, null, null, null, null);
                }

                var storage = defaultStorageService.GetDefaultStorage(camera);
                var cameraToInstal = Converter.ToCameraToInstallDto(camera,
                    storage, keepForDays, recordingType, recordingTypes, recordingProfileParameters,  
                    description, camera.Password);
                camerasToInstall.Add(cameraToInstal);
            }

            // Drives are deduplicated by RootPath; for example, cameras on D:\, D:\ and E:\ give
            // two drive entries.
            var driveDtos = camerasToInstall.Select(c => c.Drive)
                .Distinct((left, right) => left.RootPath == right.RootPath)
                .ToList();

            // Progress values are accepted and discarded.
            var remoteCameraInstallationProgress = new RemotePartialResult<double>(d => { });

            // Each partial result is handed to OnCameraInstallationCompleted.
            var remoteCameraInstallationResult =
                new RemotePartialResult<InstallationResultDto>(OnCameraInstallationCompleted);

            await cameraInstallationFacade.InstallCamerasAsync((ServerIdDto)serverId,
                schedules,
                driveDtos,
                camerasToInstall,
                Resources.Views_New_GridViewFrameName,
                remoteCameraInstallationProgress.ToRemoteResult(),
                remoteCameraInstallationResult.ToRemoteResultUI(),
                ct);

            // Results arrive through the callback, so completion is awaited by polling every two
            // seconds. The loop stops when the number of reported cameras reaches the number sent
            // or the unexpected-finish flag is set; with five cameras sent and three reported, it
            // keeps waiting. On cancel, Task.Delay throws an OperationCanceledException to the
            // caller.
            await Task.Run(async () =>
            {
                while (installedCameras.Count < camerasToInstall.Count && !isInstallationComplete)
                {
                    await Task.Delay(TimeSpan.FromSeconds(2), ct);
                }
            }, ct);

            // This catches a cancel that arrives after the loop has ended, so a cancelled call
            // never returns a result.
            ct.ThrowIfCancellationRequested();

            // The unexpected-finish error takes precedence over any per-camera results already
            // collected.
            return installationResult ?? Converter.ToInstallationResult(installedCameras);
        }

        /// <summary>
        /// View-area and viewer-API devices get EventLocal in place of Event; every other recording
        /// type, and every other device, keeps the user's default.
        /// </summary>
        private RecordingType GetRecordingType(IDiscoveredDeviceViewModel camera)
        {
            if (camera.Device.IsViewArea || camera.Device.ApiMode  == ApiMode.ViewerAPI)
            {
                if (defaultCameraConfigurationUserSettings.RecordingType == RecordingType.Event)
                {
                    return RecordingType.EventLocal;
                }
            }
            return defaultCameraConfigurationUserSettings.RecordingType;
        }

        private void OnCameraInstallationCompleted(InstallationResultDto installationResultDto)
        {
            // Updates from the callback are serialised on installedCameras; a report with neither
            // the flag nor a camera result changes nothing.
            lock (installedCameras)
            {
                if (installationResultDto.IsInstallationUnexpectedlyFinished)
                {
                    installationResult = new InstallationResult(Resources.SetupWizard_ErrorReason_Unknown);
                    isInstallationComplete = true;
                }
                else if (installationResultDto.CameraInstallationResultDto != null)
                {
                    installedCameras.Add(installationResultDto.CameraInstallationResultDto);
                }
            }
        }
    }
}
