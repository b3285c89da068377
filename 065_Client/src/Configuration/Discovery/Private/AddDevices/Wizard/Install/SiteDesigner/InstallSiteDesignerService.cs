/*
 * Installs the cameras and auxiliary devices picked in an add-devices wizard, and builds map views
 * from site designer plans. InstallSiteDesignerService turns each camera into an install DTO. It
 * takes settings from the camera's site designer selection or from the user's defaults, adds the
 * preferred recording storage, and calls the camera installation facade. It then polls every two
 * seconds until a completion callback has reported every camera or a failure. Device installation
 * copies site designer names and descriptions onto the view models and passes them to the device
 * facade. Map installation goes to PredefinedMapSetupService, which reads each camera's or
 * device's post-install id, so it must run after both installs.
 */
using WindowsClientApi.Video.CameraInstallation;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Servers;
using CA.Core.Remoting;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Themes.Svg;
using Client.Views.Add.Map;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Services.Views.Layout;
using WindowsClientApi.Services.Views.ViewFrame;
using WindowsClientApi.Common.FileStreaming;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.SiteDesigner;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi;
using Client.Common.FileTransferring;
using AverageBitrateHelper = AcsCore.VapixMediaStreaming.AverageBitrateHelper;
using MapImageConfigurationDto = WindowsClientApi.Video.LiveViewLayout.MapImageConfigurationDto;
using MapItemDefaultValues = Client.Views.Data.MapItemDefaultValues;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install.SiteDesigner
{
    /// <summary>
    /// Keeps per-run state in three fields that InstallCamerasAsync resets at its start. The
    /// completion callback fills them and the polling loop reads them.
    /// </summary>
    internal class InstallSiteDesignerService : IInstallSiteDesignerService
    {
        private readonly Client.Configuration.Cameras.Record.Process.Storage.IRecordingStorageService recordingStorageService;
        private readonly IPredefinedMapSetupService predefinedMapSetupService;
        private readonly IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings;
        private readonly WindowsClientApi.Video.CameraInstallation.ICameraInstallationFacade cameraInstallationFacade;
        private readonly WindowsClientApi.DeviceHandling.Devices.IDeviceFacade deviceFacade;

        /// <summary>
        /// Set only when the server reports an unexpected finish; while it stays null, the result
        /// is built from installedCameras instead.
        /// </summary>
        private InstallationResult installationResult;
        /// <summary>
        /// Lets the polling loop stop before every camera is reported, once a failure has been
        /// signalled.
        /// </summary>
        private bool isInstallationComplete;
        /// <summary>
        /// Holds one result per camera reported by the callback. Its count is compared against the
        /// number requested, and the list doubles as the lock object for all three state fields.
        /// </summary>
        private readonly IList<WindowsClientApi.Video.CameraInstallation.CameraInstallationResultDto> installedCameras =
            new List<WindowsClientApi.Video.CameraInstallation.CameraInstallationResultDto>();

        public InstallSiteDesignerService(
            IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings,
            WindowsClientApi.Video.CameraInstallation.ICameraInstallationFacade cameraInstallationFacade,
            WindowsClientApi.DeviceHandling.Devices.IDeviceFacade deviceFacade,
            Client.Configuration.Cameras.Record.Process.Storage.IRecordingStorageService recordingStorageService,
            IPredefinedMapSetupService predefinedMapSetupService)
        {
            this.defaultCameraConfigurationUserSettings = defaultCameraConfigurationUserSettings;
            this.cameraInstallationFacade = cameraInstallationFacade;
            this.deviceFacade = deviceFacade;
            this.recordingStorageService = recordingStorageService;
            this.predefinedMapSetupService = predefinedMapSetupService;
        }

        public async Task<InstallationResult> InstallCamerasAsync(
            ServerId serverId,
            IEnumerable<IDiscoveredDeviceViewModel> cameras,
            IDictionary<string, WindowsClientApi.Services.Schedules.Dtos.ScheduleDto> schedules,
            string overlayText,
            CancellationToken ct)
        {
            // Clears the previous run's state so that stale results cannot end the new wait early
            // or leak into its result.
            isInstallationComplete = false;
            installedCameras.Clear();
            installationResult = null;

            // These identifiers serve two purposes: they are the keys for the storage lookup, and
            // their count is how many callbacks the polling loop waits for.
            var camerasToInstall = new List<Guid>();
            foreach (var camera in cameras)
            {
                camerasToInstall.Add(camera.Device.DeviceIdentifier);
            }

            // Returns key/value pairs keyed by device identifier. One call covers all cameras
            // instead of one call per camera.
            var preferredRecordingStorage = await this.recordingStorageService.GetPreferredRecordingStorageAsync(
                serverId, camerasToInstall, ct);
            var camerasToInstallDto = new List<CameraToInstallDto>();

            foreach (var camera in cameras)
            {
                int? keepForDays = null;
                string description;
                RecordingProfileParametersDto recordingProfile;

                // Three cases follow: a site designer camera with full recording settings, any
                // other site designer selection with default profiles, and no selection, which
                // uses the user's default settings.
                if (camera.SelectedSiteDesignerDevice != null &&
                    camera.SelectedSiteDesignerDevice != SiteDesignerDevice.NullDevice)
                {
                    // An empty site designer name leaves the discovered display name unchanged.
                    if (!string.IsNullOrEmpty(camera.SelectedSiteDesignerDevice.Name))
                    {
                        camera.DisplayName = camera.SelectedSiteDesignerDevice.Name;
                    }

                    if (camera.SelectedSiteDesignerDevice is SiteDesignerCamera camData)
                    {
                        // Only the whole-day part of the retention time is used as the
                        // keep-for-days value.
                        keepForDays = camData.RetentionTime.Days;

                        // Setup streaming profiles
                        var streamingProfiles = new List<StreamingProfileParametersDto>();

                        // The motion profile is added only when encoding, resolution, compression
                        // and frame rate are all set; if any is missing it is left out. When both
                        // this and the continuous profile are incomplete, the list stays empty.
                        if (camData.MotionVideoEncoding.HasValue &&
                            camData.MotionResolution != null &&
                            camData.MotionCompression != null &&
                            camData.MotionFrameRate != null)
                        {
                            streamingProfiles.Add(new StreamingProfileParametersDto(
                                    RecordingTypeDto.Motion,
                                    camData.MotionVideoEncoding,
                                    camData.MotionResolution,
                                    camData.MotionCompression.Value,
                                    camData.MotionFrameRate.Value,
                                    camData.MotionScheduleId));
                        }

                        if (camData.ContinuousVideoEncoding.HasValue &&
                            camData.ContinuousResolution != null &&
                            camData.ContinuousCompression != null &&
                            camData.ContinuousFrameRate != null)
                        {
                            streamingProfiles.Add(new StreamingProfileParametersDto(
                                        RecordingTypeDto.Continuous,
                                        camData.ContinuousVideoEncoding,
                                        camData.ContinuousResolution,
                                        camData.ContinuousCompression.Value,
                                        camData.ContinuousFrameRate.Value,
                                        camData.ContinuousScheduleId));
                        }

                        // Average bitrate is sent only when both the enabled flag and the
                        // estimated bandwidth are present. A null enabled flag never gets here,
                        // and the bandwidth is cast to int before the maximum storage space is
                        // derived from it and the retention time.
                        var apiAverageBitrate = camData.ContinuousAverageBitrateEnabled != null &&
                                                camData.ContinuousEstimatedBandwidth != null
                            ? new AverageBitrateParametersDto(
                                camData.ContinuousAverageBitrateEnabled == true,
                                AverageBitrateHelper.CalculateMaxStorageSpace((int)camData.ContinuousEstimatedBandwidth, camData.RetentionTime))
                            : null;

                        recordingProfile = new RecordingProfileParametersDto((Guid)camera.Device.ServerId,
                            streamingProfiles,
                            apiAverageBitrate,
                            camData.LiveViewAudioEnabled,
                            camData.RecordingAudioEnabled,
                            camData.ZipStrength,
                            camData.ZipstreamProfile);
                    }
                    else
                    {
                        // A site designer selection that is not a camera gets one combined
                        // Motion|Continuous profile with no encoding settings, and no bitrate or
                        // audio settings.
                        var streamingProfiles = new List<StreamingProfileParametersDto>
                        {
                            new(RecordingTypeDto.Motion | RecordingTypeDto.Continuous,
                            null,
                            null,
                            null,
                            null)
                        };

                        recordingProfile = new RecordingProfileParametersDto((Guid)camera.Device.ServerId,
                            streamingProfiles,
                            null,
                            null,
                            null);
                    }

                    // Set for both site designer branches; the no-selection branch below uses an
                    // empty string instead.
                    description = camera.SelectedSiteDesignerDevice.Description;
                }
                else
                {
                    // Without a site designer selection, retention comes from the user's default
                    // camera settings, converted to days.
                    keepForDays = defaultCameraConfigurationUserSettings.KeepForDays.ToDays();
                    description = string.Empty;

                    var streamingProfiles = new List<StreamingProfileParametersDto>
                    {
                        new(RecordingTypeDto.Motion | RecordingTypeDto.Continuous,
                        null,
                        null,
                        null,
                        null)
                    };

                    recordingProfile = new RecordingProfileParametersDto((Guid)camera.Device.ServerId,
                        streamingProfiles,
                        null,
                        null,
                        null);
                }

                // A camera with no entry here gets the default value of the pair's value type,
                // because FirstOrDefault then returns a default pair.
                var preferredRecordingStorageId = preferredRecordingStorage.FirstOrDefault(
                    k => k.Key == camera.Device.DeviceIdentifier).Value;

                var cameraToInstallDto = Converter.ToCameraToInstallDto(
                    camera,
                    preferredRecordingStorageId,
                    keepForDays,
                    recordingProfile,
                    description);

                camerasToInstallDto.Add(cameraToInstallDto);
            }

            // Progress reports are discarded; only completion reports affect the outcome.
            var progressCallback = new RemotePartialResult<double>(_ => { });
            var completionCallback = new RemotePartialResult<InstallationResultDto>(OnCameraInstallationCompleted);

            // The facade call does not produce the result itself. Per-camera results arrive later
            // through the completion callback, so the wait below is needed.
            await cameraInstallationFacade.InstallCamerasAsync(
                serverId,
                schedules,
                camerasToInstallDto,
                Client.Properties.Resources.Views_New_GridViewFrameName,
                progressCallback.ToRemoteResult(),
                completionCallback.ToRemoteResultUI(),
                ct);

            // Polls every two seconds. Example: with three cameras requested, two callbacks
            // followed by an unexpected-finish report end the loop through the flag; three normal
            // callbacks end it through the count. A cancelled token makes Task.Delay throw and
            // ends the wait.
            await Task.Run(async () =>
            {
                while (installedCameras.Count < camerasToInstall.Count && !isInstallationComplete)
                {
                    await Task.Delay(TimeSpan.FromSeconds(2), ct);
                }
            }, ct);

            // Makes sure a cancelled call throws instead of returning results gathered so far.
            ct.ThrowIfCancellationRequested();

            // A recorded failure wins over any camera results gathered before it.
            return installationResult ?? Converter.ToInstallationResult(installedCameras);
        }

        /// <summary>
        /// Installs non-camera devices. An empty input returns an empty result without calling the
        /// device facade.
        /// </summary>
        public async Task<IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(IEnumerable<IDiscoveredDeviceViewModel> devices, CancellationToken ct)
        {
            if (!devices.Any())
            {
                return [];
            }

            foreach (var devicesTobeInstalled in devices)
            {
                // Each device is expected to have a site designer selection, since it is read
                // without a null check. Unlike the camera path, the name is copied even when it is
                // empty.
                devicesTobeInstalled.Description = devicesTobeInstalled.SelectedSiteDesignerDevice.Description;
                devicesTobeInstalled.DisplayName = devicesTobeInstalled.SelectedSiteDesignerDevice.Name;
            }

            var devicesToInstallDtos = Converter.ToDeviceToInstallDtos(devices);

            return await deviceFacade.InstallDevicesAsync(devicesToInstallDtos, ct);
        }

        /// <summary>
        /// Hands the maps to the map setup service together with the installed cameras and devices,
        /// whose post-install ids are used for map placement.
        /// </summary>
        public async Task InstallMapsAsync(
            ServerId serverId,
            IEnumerable<SiteDesignerMapDto> maps,
            IEnumerable<IDiscoveredDeviceViewModel> cameras,
            IEnumerable<IDiscoveredDeviceViewModel> devices,
            CancellationToken ct)
        {
            await predefinedMapSetupService.AddMapsAsync(serverId, maps, cameras, devices, ct);
        }

        /// <summary>
        /// Callback that is invoked for each installed camera or when a failure occurs.
        /// </summary>
        private void OnCameraInstallationCompleted(InstallationResultDto installationResultDto)
        {
            // Runs once per installed camera or once on failure. A report that has neither the
            // failure flag nor a camera result changes nothing.
            lock (installedCameras) // protect installedCameras, installationResult, isInstallationComplete
            {
                if (installationResultDto.IsInstallationUnexpectedlyFinished)
                {
                    installationResult = new InstallationResult(Properties.Resources.SetupWizard_ErrorReason_Unknown);
                    isInstallationComplete = true;
                }
                else if (installationResultDto.CameraInstallationResultDto != null)
                {
                    installedCameras.Add(installationResultDto.CameraInstallationResultDto);
                }
            }
        }


    }

    /// <summary>
    /// Creates one map view per site designer map. It uploads the map image, places matched
    /// installed cameras and devices as layout items, and adds the view to the root folder.
    /// </summary>
    public class PredefinedMapSetupService : IPredefinedMapSetupService
    {
        /// <summary>
        /// Passed to both image transfer calls and used as the extension of the stored map image
        /// name.
        /// </summary>
        private readonly ImageFormat imageFormat;
        private readonly IFileTransfer fileTransfer;
        private readonly IViewFacade viewFacade;

        public PredefinedMapSetupService(IFileTransfer fileTransfer, IViewFacade viewFacade)
        {
            this.fileTransfer = fileTransfer;
            this.viewFacade = viewFacade;
        }

        /// <summary>
        /// Processes maps one at a time. Cancellation makes it return quietly, without throwing,
        /// either before a map is started or before its view is added. Maps already added stay in
        /// place.
        /// </summary>
        public async Task AddMapsAsync(
            ServerId serverId,
            IEnumerable<SiteDesignerMapDto> maps,
            IEnumerable<IDiscoveredDeviceViewModel> installedCameras,
            IEnumerable<IDiscoveredDeviceViewModel> installedDevices,
            CancellationToken ct)
        {
            // Drops null entries and entries without a site designer id, so the matching lambdas
            // below can read the id safely.
            var validInstalledCameras = installedCameras.Where(x => x?.SelectedSiteDesignerDevice?.Id != null).ToList();
            var validInstalledDevices = installedDevices.Where(x => x?.SelectedSiteDesignerDevice?.Id != null).ToList();

            foreach (var map in maps)
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                // A map without a name is skipped and gets no image upload and no view.
                if (string.IsNullOrEmpty(map.Name))
                {
                    continue;
                }

                var mapImageId = await SetupMapImageAsync(serverId, map, ct);

                // An empty id means the map had neither an image URL nor image data, so no view is
                // created for it.
                if (mapImageId == Guid.Empty)
                {
                    continue;
                }

                // For example, a map named Floor1 gets the name Floor1 followed by a dot and the
                // format's string form.
                var mapImageName = $"{map.Name}.{imageFormat}";

                var mapImageConfiguration = new MapImageConfigurationDto(
                    (Guid)serverId,
                    mapImageId,
                    mapImageName
                );

                var layouts = new List<MapLayoutItemDto>();
                // Counts only the items that were placed. Example: if items A and C match
                // installed hardware and B does not, A and C get indices 0 and 1.
                int layoutIndex = 0;

                foreach (var mapItem in map.MapItems)
                {
                    // Ids are compared with case-sensitive, culture-invariant equality. When a
                    // camera and a device share an id, the camera takes the spot.
                    var installedCameraForMapItem = validInstalledCameras.FirstOrDefault(
                        i => string.Equals(
                            i.SelectedSiteDesignerDevice.Id,
                            mapItem.ItemId,
                            StringComparison.InvariantCulture));

                    var installedDeviceForMapItem = validInstalledDevices.FirstOrDefault(
                        i => string.Equals(
                            i.SelectedSiteDesignerDevice.Id,
                            mapItem.ItemId,
                            StringComparison.InvariantCulture));

                    if (installedCameraForMapItem is not null)
                    {
                        layouts.Add(CreateMapLayoutItem(serverId, mapItem, map, installedCameraForMapItem, null, layoutIndex));
                        layoutIndex++;
                    }
                    else if (installedDeviceForMapItem is not null)
                    {
                        layouts.Add(CreateMapLayoutItem(serverId, mapItem, map, null, installedDeviceForMapItem, layoutIndex));
                        layoutIndex++;
                    }
                }

                var dto = new MapViewFrameDto(
                    (Guid)serverId,
                    null,
                    null,
                    map.Name,
                    mapImageName,
                    null,
                    layouts)
                {
                    MapImageConfiguration = mapImageConfiguration
                };

                // Checked again because the image upload above may have taken time.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                await viewFacade.AddToRootFolderAsync(dto, ct);
            }
        }

        /// <summary>
        /// An image URL takes priority over inline image data. With neither set, the method returns
        /// Guid.Empty, which the caller treats as having no image.
        /// </summary>
        private async Task<Guid> SetupMapImageAsync(ServerId serverId, SiteDesignerMapDto map, CancellationToken ct)
        {
            if (map.ImageUrl is not null)
            {
                return await fileTransfer.FetchFromUrlAsync(serverId, map.ImageUrl, imageFormat, ct);
            }

            if (!string.IsNullOrEmpty(map.Image))
            {
                return await fileTransfer.UploadFromImageDataAsync(
                    serverId,
                    map.Image,
                    imageFormat,
                    ct);
            }

            return Guid.Empty;
        }

        private MapLayoutItemDto CreateMapLayoutItem(
            ServerId serverId,
            SiteDesignerMapItemDto mapItem,
            SiteDesignerMapDto mapDto,
            IDiscoveredDeviceViewModel installedCamera,
            IDiscoveredDeviceViewModel installedDevice,
            int layoutIndex)
        {
            // Parses an HTML color string such as a hex code or a named color. Only its red, green
            // and blue parts go into the icon.
            var mapColor = ColorTranslator.FromHtml(mapItem.Color);

            // The camera icon is the default here; the device branch below replaces the template
            // key.
            var iconParameters = new IconParametersDto(
                MapItemDefaultValues.DefaultIconSize,
                true,
                NamePosition.Bottom,
                DeviceIconKeys.Camera,
                mapColor.R,
                mapColor.G,
                mapColor.B,
                false,
                1,
                0,
                0,
                0,
                false,
                0,
                0,
                0,
                true,
                true,
                true,
                true,
                true,
                false,
                false
            );

            // Converts geographic position to a 0..1 position on the map image. Example: bounds
            // from longitude 20 to 30 with the item at 22 give X = 0.2.
            double mapItemMappedNormalizedLocationPointX = ConvertLongLatToNormalizedLocationPoint(mapDto.TopLeftLongitude, mapDto.BottomRightLongitude, mapItem.Longitude);
            // Inverted because latitude grows upward while the image's Y grows downward. Example:
            // bounds from latitude 10 down to 0 with the item at 7.5 give 0.75, so Y = 0.25, a
            // quarter of the way down from the top.
            double mapItemMappedNormalizedLocationPointY = 1 - ConvertLongLatToNormalizedLocationPoint(mapDto.TopLeftLatitude, mapDto.BottomRightLatitude, mapItem.Latitude);

            var layout = new MapLayoutItemDto(
                (Guid)serverId,
                null,
                null,
                (Guid)serverId,
                null,
                layoutIndex,
                mapItemMappedNormalizedLocationPointX,
                mapItemMappedNormalizedLocationPointY,
                iconParameters,
                null);

            if (installedCamera is not null)
            {
                // Reading CameraIdAfterAdd.Value throws if the id is unset, so the camera must
                // have been installed before maps are built.
                layout.ViewFrameToCreateOrUpdate = new CameraViewFrameDto(
                    (Guid)serverId,
                    null,
                    null,
                    string.Empty,
                    new WindowsClientApi.Common.IdDto((Guid)serverId, installedCamera.CameraIdAfterAdd!.Value));

                layout.ViewType = ViewType.Camera;
            }
            else if (installedDevice is not null)
            {
                // Chooses the device icon from its product type instead of the camera icon.
                iconParameters.IconTemplateKey = MapHelper.GetAuxDeviceIcon(installedDevice.Device.ProductType);

                // As with cameras, DeviceIdAfterAdd must have been set by the device installation.
                layout.ViewFrameToCreateOrUpdate = new DeviceViewFrameDto(
                    (Guid)serverId,
                    null,
                    null,
                    string.Empty,
                    new WindowsClientApi.Common.IdDto((Guid)serverId, installedDevice.DeviceIdAfterAdd!.Value));

                layout.ViewType = ViewType.Device;
            }

            return layout;
        }

        /// <summary>
        /// Works with bounds in either orientation by dividing by the span from the smaller bound.
        /// The caller applies the inversion for latitude.
        /// </summary>
        private static double ConvertLongLatToNormalizedLocationPoint(double topLeft, double bottomRight, double itemCenter)
        {
            var normalizedCoordinate = topLeft < bottomRight ?
                (itemCenter - topLeft) / (bottomRight - topLeft) :
                (itemCenter - bottomRight) / (topLeft - bottomRight);

            // Clamps positions outside the map bounds to the nearest edge. Example: longitude 35
            // within bounds 20..30 gives 1.5, which becomes 1.
            return Math.Min(Math.Max(normalizedCoordinate, 0), 1);
        }
    }

}
