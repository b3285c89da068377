/*
 * Installs discovered cameras on one server using the user's default camera settings, then waits
 * for a result for each camera. InstallCamerasAsync first loads the server's disks and its
 * existing recording storage to prime the default storage service. It then builds one install DTO
 * per camera, with that camera's default drive and recording type, and starts the remote
 * installation. Results arrive through OnCameraInstallationCompleted, which fills installedCameras
 * or records an error. The method polls that shared state until every camera has reported or the
 * run ends early, then turns it into an InstallationResult.
 */
using Telvonex.ClientCommunication;
using Client.Properties;
using CA.Core.Remoting;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ITelvonexNetApi = WindowsClientApi.Video.CameraInstallation.ICameraInstallationFacade;
using Client.Configuration.Discovery;
using Client.Discovery.Private.Storage;

namespace Client.Discovery.Private.AddDevices.Wizard.Install.Quick
{
    internal class InstallQuickCameraService : IInstallQuickCameraService
    {
        private readonly IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings;
        private readonly WindowsClientApi.Video.Recording.ICameraRecordingStorageFacade cameraRecordingStorageFacade;
        private readonly IDefaultStorageService defaultStorageService;
        private readonly ITelvonexNetApi cameraInstallationFacade;
        private readonly IStorageService storageService;
        /// <summary>
        /// Filled by the completion callback. Its count, compared with the number of cameras sent,
        /// decides when the wait in InstallCamerasAsync ends.
        /// </summary>
        private readonly IList<WindowsClientApi.Video.CameraInstallation.CameraInstallationResultDto> installedCameras = new List<WindowsClientApi.Video.CameraInstallation.CameraInstallationResultDto>();

        /// <summary>
        /// Holds the error result when the callback sees an unexpected finish. Otherwise it is
        /// built from installedCameras at the end of the run.
        /// </summary>
        private InstallationResult installationResult;

        /// <summary>
        /// Lets the callback end the wait loop early when the remote installation stops before all
        /// cameras have reported.
        /// </summary>
        private bool isInstallationComplete;

        public InstallQuickCameraService(IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings, WindowsClientApi.Video.Recording.ICameraRecordingStorageFacade cameraRecordingStorageFacade, IDefaultStorageService defaultStorageService, ITelvonexNetApi cameraInstallationFacade, IStorageService storageService)
        {
            this.defaultCameraConfigurationUserSettings = defaultCameraConfigurationUserSettings;
            this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;
            this.defaultStorageService = defaultStorageService;
            this.cameraInstallationFacade = cameraInstallationFacade;
            this.storageService = storageService;
        }

        public async Task<InstallationResult> InstallCamerasAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, IEnumerable<IDiscoveredDeviceViewModel> cameras, CancellationToken ct)
        {
            // The shared state is reset so one instance can run several installations in turn
            // without earlier results counting toward this one.
            isInstallationComplete = false;
            installedCameras.Clear();
            installationResult = null;

            var storages = await storageService.GetDisksAsync(serverId, ct);
            IEnumerable<WindowsClientApi.Video.Recording.CameraRecordingStorageInfoDto> cameraRecordingStorageInfoDtos = await cameraRecordingStorageFacade.GetCameraRecordingsStorageAsync(serverId, ct);

            // The storage service must be initialized with both lists before GetDefaultStorage is
            // called for any camera below.
            defaultStorageService.Initialize(storages, cameraRecordingStorageInfoDtos.ToArray());

            IList<WindowsClientApi.Video.CameraInstallation.CameraToInstallDto> camerasToInstall = new List<WindowsClientApi.Video.CameraInstallation.CameraToInstallDto>();
            foreach (var camera in cameras)
            {
                var drive = defaultStorageService.GetDefaultStorage(camera);

                var serverSideId = camera.Device.ServerId;
                // Retention days come from the user's default camera settings, and the recording
                // profile is keyed by the device's server-side id.
                var addDriveDto = Converter.ToCameraToInstallDto(camera, drive, defaultCameraConfigurationUserSettings.KeepForDays,
                    GetRecordingType(camera), null,
                    new WindowsClientApi.Video.CameraInstallation.RecordingProfileParametersDto(serverSideId),
                    string.Empty,
                    camera.Password);
                camerasToInstall.Add(addDriveDto);
            }

            // Several cameras may share a drive, and comparing drives by RootPath sends each root
            // only once. For example, three cameras on the same root path give one drive entry.
            var drivesToInstall = camerasToInstall.Select(c => c.Drive).Distinct((left, right) => left.RootPath == right.RootPath).ToList();
            var analyticsConfiguration = new Dictionary<string, WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto>();
            // Progress values are discarded. Only the final per-camera results are used.
            var progressCallback = new CA.Core.Remoting.RemotePartialResult<double>(_ => { });
            var finalResultCallback = new CA.Core.Remoting.RemotePartialResult<WindowsClientApi.Video.CameraInstallation.InstallationResultDto>(OnCameraInstallationCompleted);

            // Per-camera results reach finalResultCallback through OnCameraInstallationCompleted,
            // and the code below waits for them rather than relying on this call alone.
            await cameraInstallationFacade.InstallCamerasAsync(serverId, analyticsConfiguration, drivesToInstall, camerasToInstall,
                Resources.Views_New_GridViewFrameName, progressCallback.ToRemoteResult(), finalResultCallback.ToRemoteResultUI(), ct);

            await Task.Run(async () =>
            {
                // Polls every two seconds until each camera sent has a result or the callback has
                // flagged an unexpected finish. With no cameras the loop exits at once. Cancelling
                // makes the delay throw, which ends the wait.
                while (installedCameras.Count < camerasToInstall.Count && !isInstallationComplete)
                {
                    await TaskEx.Delay(System.TimeSpan.FromSeconds(2), ct);
                }
            }, ct);

            // A cancelled run stops here and never returns a result.
            ct.ThrowIfCancellationRequested();

            // A non-null value here was set by the callback for an unexpected finish, and it takes
            // precedence over any cameras already reported.
            if (installationResult != null)
            {
                return installationResult;
            }

            installationResult = Converter.ToInstallationResult(installedCameras);
            return installationResult;
        }

        /// <summary>
        /// When the default is edge recording, view areas and encoders fall back to server
        /// recording, and limited-API devices fall back to client recording. The first check wins,
        /// so an encoder in limited mode gets server recording. Any other default is used
        /// unchanged.
        /// </summary>
        private WindowsClientApi.Video.CameraInstallation.RecordingType GetRecordingType(IDiscoveredDeviceViewModel camera)
        {
            if (defaultCameraConfigurationUserSettings.RecordingType == WindowsClientApi.Video.CameraInstallation.RecordingType.EdgeRecording)
            {
                // View area and Encoder cameras hasn't got edge recording
                if (camera.Device.IsViewArea || camera.Device.ProductType == WindowsClientApi.DeviceHandling.Devices.ProductType.Encoder)
                {
                    return WindowsClientApi.Video.CameraInstallation.RecordingType.ServerRecording;
                }

                if (camera.Device.ApiMode == Telvonex.Net.ApiMode.Limited)
                {
                    return WindowsClientApi.Video.CameraInstallation.RecordingType.ClientRecording;
                }
            }

            return defaultCameraConfigurationUserSettings.RecordingType;
        }

        private void OnCameraInstallationCompleted(WindowsClientApi.Video.CameraInstallation.InstallationResultDto installationResultDto)
        {
            // Locked on the list it updates, since results arrive through the remote callback
            // rather than from InstallCamerasAsync itself.
            lock (installedCameras)
            {
                if (installationResultDto.IsInstallationUnexpectedlyFinished)
                {
                    installationResult = new InstallationResult(Resources.SetupWizard_ErrorReason_Unknown);
                    isInstallationComplete = true;

                    return;
                }

                // A result without camera data is ignored, so it does not count toward the total
                // the wait loop expects.
                if (installationResultDto.CameraInstallationResultDto != null)
                {
                    installedCameras.Add(installationResultDto.CameraInstallationResultDto);
                }
            }
        }
    }
}
