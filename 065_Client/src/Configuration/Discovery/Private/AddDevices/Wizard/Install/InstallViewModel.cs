/*
 * Runs the install step of the add-devices wizard. On entry it starts camera and device
 * installation at the same time through the quick device service and merges both outcomes into
 * wizardState.Result. It then writes the new server IDs back onto the selected cameras and devices
 * and sends telemetry. After that it tries object detection and an image health check on the
 * cameras that were added. One CancellationTokenSource, created on each entry, supplies the token
 * for every async call; cancelling the wizard signals it, and leaving the page disposes it.
 * StatusMessage is updated as each stage starts so the page can show progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CA.Core.Telemetering;
using Client.Common.LicenseHandling;
using Client.Common.UI.Wizard;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Install.Quick;
using Client.Configuration.Server.ImageHealth;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install
{
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global", Justification = "Instantiated by TinyIoC")]
    internal class InstallViewModel : WizardPageViewModelBase<WizardState>, IInstallViewModel
    {
        private readonly ILicenseStatusService licenseStatusService;
        private readonly IInstallQuickDeviceService quickDeviceService;
        private readonly IAnalyticscgFacade analyticscgFacade;
        private readonly IImageHealthService imageHealthService;
        /// <summary>
        /// Replaced on every entry to ApplyWizardDataToPageAsync and set to null by
        /// AppendToWizardData. The private async helpers read cts.Token without a null check, so
        /// they depend on running inside ApplyWizardDataToPageAsync.
        /// </summary>
        private CancellationTokenSource cts;

        public InstallViewModel(
            ILicenseStatusService licenseStatusService,
            IInstallQuickDeviceService quickDeviceService,
            IAnalyticscgFacade analyticscgFacade,
            IImageHealthService imageHealthService)
        {
            this.licenseStatusService = licenseStatusService;
            this.quickDeviceService = quickDeviceService;
            this.analyticscgFacade = analyticscgFacade;
            this.imageHealthService = imageHealthService;
        }

        public override string Title => Resources.SetupWizard_AddingDevices;
        public override string TelemetryName => Common.Telemetering.UserInteractionTelemetryResources.Install;
        /// <summary>
        /// The only action this page offers is cancelling the wizard; previous and next are both
        /// disabled.
        /// </summary>
        public override bool CanCancelWizard => true;
        public override bool CanNavigateToPrevious => false;
        public override bool CanNavigateToNext => false;

        public string StatusMessage
        {
            get => Get<string>(nameof(StatusMessage));
            set => Set(value, nameof(StatusMessage));
        }

        /// <summary>
        /// Signals the token shared by any installs still running and returns true at once, so the
        /// wizard does not wait for them to stop.
        /// </summary>
        public override bool OnPreviewCancelWizard(WizardState wizardState)
        {
            cts?.Cancel();
            return true;
        }

        public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // Disposes the source from an earlier visit before making a new one, so re-entering
            // the page starts with a token that is not cancelled.
            cts?.Dispose();
            cts = new CancellationTokenSource();

            try
            {
                // Seeds Result with empty collections before the first await. If the install is
                // cancelled or fails, telemetry and the later steps then read this empty result
                // instead of one left by an earlier step.
                wizardState.Result = new InstallationResult(null)
                {
                    AddedCameras = [],
                    AddedDevices = []
                };

                SetAddingCamerasAndDevicesStatusMessage(wizardState);
                // Both tasks are started before either is awaited, so cameras and devices install
                // concurrently.
                var installCameras = InstallCamerasAsync(wizardState);
                var installDevicesTask = InstallDevicesAsync(wizardState);

                var cameraResult = await installCameras;
                var deviceResults = await installDevicesTask;

                // Must run before the two mapping calls, because they read the Result it builds.
                wizardState.Result = ConsolidateResults(cameraResult, deviceResults);
                MapInstallationResultsToCameras(wizardState);
                MapInstallationResultsToDevices(wizardState);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Any non-fatal error, including one thrown by the mapping steps, replaces the
                // whole result with one that carries only the unknown-error reason.
                Log.Warn(e);
                wizardState.Result = new InstallationResult(Resources.SetupWizard_ErrorReason_Unknown);
            }

            // Runs after success, failure and cancellation alike, so every selected item is
            // reported each time.
            SendDevicesToTelemetry(wizardState);
            SendCamerasToTelemetry(wizardState);
            SendSiteDesignerToTelemetry(wizardState);

            // Runs one after the other and only after mapping, because both steps work only on
            // Result.AddedCameras, which holds cameras that received a new camera ID.
            await InstallObjectDetectionAsync(wizardState);
            await CheckImageHealthSupportAsync(wizardState);

            IsSkipped = true;
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Setting the field to null after disposing makes a later OnPreviewCancelWizard a
            // no-op instead of a call on a disposed source.
            cts?.Dispose();
            cts = null;
        }

        private void SetAddingCamerasAndDevicesStatusMessage(WizardState wizardState)
        {
            // A null collection counts as zero items.
            var cameraCount = wizardState.Cameras?.Count() ?? 0;
            var deviceCount = wizardState.Devices?.Count() ?? 0;

            var cameraMessage = cameraCount > 0 ? string.Format(CultureInfo.InvariantCulture, Resources.SetupWizard_Status_AddingCameras, cameraCount) : null;
            var deviceMessage = deviceCount > 0 ? string.Format(CultureInfo.InvariantCulture, Resources.SetupWizard_Status_AddingDevices, deviceCount) : null;

            // Skips an empty count so no blank line appears. For example, 3 cameras and 0 devices
            // give only the camera line, while 3 cameras and 2 devices give two lines separated by
            // a newline.
            StatusMessage = string.Join(Environment.NewLine, new[] { cameraMessage, deviceMessage }.Where(m => !string.IsNullOrEmpty(m)));
        }

        [SuppressMessage("Style", "IDE0037:Use inferred member name", Justification = "Explicitly named properties for readability")]
        private static InstallationResult ConsolidateResults(
            InstallationResult installCamerasResults,
            IReadOnlyList<AddDeviceResultDto> installDevicesResults)
        {
            // InstallCamerasAsync returns null when no cameras were selected; that case becomes a
            // fresh result with no error reason.
            var actualInstallCamerasResults = installCamerasResults ?? new InstallationResult(null);

            var consolidatedResults = actualInstallCamerasResults;
            // The device outcomes are attached to the camera result object itself. A null device
            // list becomes an empty list, so the mapping code can enumerate it.
            consolidatedResults.DeviceResults = installDevicesResults?.ToList() ?? new List<AddDeviceResultDto>();

            // Reset added devices and cameras from other steps.
            actualInstallCamerasResults.AddedCameras = [];
            actualInstallCamerasResults.AddedDevices = [];

            return consolidatedResults;
        }

        /// <summary>
        /// Installs the cameras selected in the Add Devices wizard. When installation is done the result is returned and added to the wizard data (wizardState.Result).
        /// </summary>
        private async Task<InstallationResult> InstallCamerasAsync(WizardState wizardState)
        {
            // No cameras gives null rather than an empty result; ConsolidateResults handles the
            // null.
            if (!wizardState.Cameras.Any())
            {
                return null;
            }

            return await quickDeviceService.InstallCamerasAsync(wizardState.ServerId, wizardState.Cameras.ToArray(), cts.Token);
        }

        /// <summary>
        /// Installs the devices selected in the Add Devices wizard. When installation is done the result is returned and added to the wizard data (wizardState.Result)
        /// </summary>
        private async Task<IReadOnlyList<AddDeviceResultDto>> InstallDevicesAsync(WizardState wizardState)
        {
            if (!wizardState.Devices.Any())
            {
                return [];
            }

            // Copied into a list to match the declared IReadOnlyList return type.
            var results = await quickDeviceService.InstallDevicesAsync(wizardState.Devices.ToArray(), cts.Token);
            return results.ToList();
        }

        private void MapInstallationResultsToCameras(WizardState wizardState)
        {
            StatusMessage = Resources.SetupWizard_Status_MappingCameraResults;

            // If there is nothing to map, AddedCameras stays the empty set that ConsolidateResults
            // assigned.
            if (wizardState.Result?.CamerasSuccessfullyAdded is null)
            {
                return;
            }

            foreach (var camera in wizardState.Result.CamerasSuccessfullyAdded)
            {
                // Matches on both MAC address and video view token, so several selected cameras
                // can share one MAC. First throws if nothing matches, and that exception reaches
                // the catch in ApplyWizardDataToPageAsync.
                var installedCamera = wizardState.Cameras.First(c => c.Device.MacAddress == camera.MacAddress && c.Device.VideoViewToken == camera.VideoViewToken);
                // Assumes each successfully added camera carries both a device ID and a camera ID.
                installedCamera.DeviceIdAfterAdd = camera.DeviceId!.Value;
                installedCamera.CameraIdAfterAdd = camera.CameraId!.Value;
            }

            // Map the successfully added cameras back to the new IDs.
            wizardState.Result.AddedCameras = wizardState.Cameras.Where(c => c.CameraIdAfterAdd.HasValue);
        }

        private void MapInstallationResultsToDevices(WizardState wizardState)
        {
            StatusMessage = Resources.SetupWizard_Status_MappingDeviceResults;

            // Only Success outcomes are mapped. The result is null only when Result or
            // DeviceResults is null; an empty match still enumerates.
            var deviceResults = wizardState.Result?.DeviceResults?.Where(d => d.Result == DeviceOperationResult.Success);
            if (deviceResults is null)
            {
                return;
            }

            foreach (var device in deviceResults)
            {
                // Devices are matched by MAC address alone. First throws if no selected device has
                // that MAC.
                var image = wizardState.Devices.First(c => c.Device.MacAddress == device.MacAddress);
                image.DeviceIdAfterAdd = device.Device.Id;
            }

            // Map the successfully added devices back to the new IDs.
            wizardState.Result.AddedDevices = wizardState.Devices.Where(c => c.DeviceIdAfterAdd.HasValue);
        }

        private static void SendDevicesToTelemetry(WizardState wizardState)
        {
            if (wizardState.Devices == null)
            {
                return;
            }

            foreach (var device in wizardState.Devices)
            {
                // Looks up the outcome by MAC. With no match, for example after the error path
                // replaced Result, the Value property becomes "DeviceNotFound".
                var addDeviceItem = wizardState.Result?.DeviceResults?.FirstOrDefault(x => x.MacAddress == device.MacAddress);

                Telemetry.Event(TelemetryCategory.Application, "ClientDeviceAdd", new TelemetryProperties
                {
                    {
                        TelemetryProperty.Label, device.Device.MacAddress
                    },
                    {
                        TelemetryProperty.Value, addDeviceItem?.Result.ToString() ?? "DeviceNotFound"
                    },
                    { TelemetryProperty.SiteDesigner, wizardState.IsSiteDesigner.ToString(CultureInfo.InvariantCulture) }
                });
            }
        }

        private static void SendCamerasToTelemetry(WizardState wizardState)
        {
            if (wizardState.Cameras == null)
            {
                return;
            }

            foreach (var device in wizardState.Cameras)
            {
                // Searches the same DeviceResults list that is used for devices, keyed by MAC.
                // Without a match the reported Value is "DeviceNotFound".
                var addCameraItem = wizardState.Result?.DeviceResults?.FirstOrDefault(x => x.MacAddress == device.MacAddress);

                Telemetry.Event(TelemetryCategory.Application, "ClientCameraAdd", new TelemetryProperties
                {
                    {
                        TelemetryProperty.Label, device.Device.MacAddress
                    },
                    {
                        TelemetryProperty.Value, addCameraItem?.Result.ToString() ?? "DeviceNotFound"
                    },
                    { TelemetryProperty.SiteDesigner, wizardState.IsSiteDesigner.ToString(CultureInfo.InvariantCulture) }
                });
            }
        }

        private static void SendSiteDesignerToTelemetry(WizardState wizardState)
        {
            // Sent on every install, whether or not the wizard was in site designer mode; the mode
            // goes in Value2.
            Telemetry.Event(TelemetryCategory.SiteDesigner, "InstallationCompleted", new TelemetryProperties
            {
                {
                    TelemetryProperty.Value2, wizardState.IsSiteDesigner.ToString(CultureInfo.InvariantCulture)
                }
            });

            // Value3 is the number of maps, and Value4 totals their map items, counting a null map
            // or item list as zero. For example, two maps with 3 items and null items give "2" and
            // "3".
            if (wizardState.IsSiteDesigner && wizardState.Maps != null)
            {
                Telemetry.Event(TelemetryCategory.SiteDesigner, "SiteDesignerProjectInstalled", new TelemetryProperties
                {
                    { TelemetryProperty.Value3, wizardState.Maps.Count().ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.Value4, wizardState.Maps.Sum(map => map?.MapItems?.Count() ?? 0).ToString(CultureInfo.InvariantCulture) }
                });
            }
        }

        private async Task InstallObjectDetectionAsync(WizardState wizardState)
        {
            try
            {
                // AI object detection only works with cameras, not devices.
                var cameras = wizardState.Result?.AddedCameras?
                    .Where(c => c.Device.ApiMode == Telvonex.Net.ApiMode.All)
                    .Select(c => new WindowsClientApi.Video.Cameras.CameraIdDto(c.Device.ServerId, c.CameraIdAfterAdd!.Value))
                    .ToList();

                // Null when Result or AddedCameras is null. Empty when no added camera has
                // ApiMode.All, and then no facade call is made.
                if (cameras is null || !cameras.Any())
                {
                    return;
                }

                StatusMessage = Resources.SetupWizard_Status_CheckingObjectDetection;

                // The support check runs once for the whole list of eligible cameras.
                var supportResults = await analyticscgFacade.CanAddObjectDetectionScenarioAsync(cameras, cts.Token);

                // Also true when the facade returns no results, so an empty answer skips
                // installation.
                if (supportResults.All(r => r.SupportResult != ObjectDetectionSupportResult.Supported))
                {
                    Log.Debug("No cameras eligible for object detection installation.");
                    return;
                }

                StatusMessage = Resources.SetupWizard_Status_InstallingObjectDetection;

                var supportedCameras = supportResults.Where(r => r.SupportResult == ObjectDetectionSupportResult.Supported).ToList();
                // Each task is paired with its camera ID so its outcome can be matched back to the
                // right camera after all tasks finish.
                var tasks = supportedCameras.Select(camera => (CameraId: camera.CameraId, TaskKey: analyticscgFacade.AddObjectDetectionScenarioAsync(camera.CameraId, cts.Token))).ToList();

                // If any scenario install throws, WhenAll rethrows. The catch below then logs it,
                // and no camera's SupportsObjectDetection flag is updated.
                await Task.WhenAll(tasks.Select(x => x.TaskKey));

                foreach (var task in tasks)
                {
                    // Every task has already completed by this point, so the await only unwraps
                    // its result code.
                    var supportsObjectDetection = await task.TaskKey == ObjectDetectionResultCode.Success;
                    // The camera is found by server ID plus the camera ID assigned during install.
                    // That pair matches the CameraIdDto built from it earlier.
                    var installed = wizardState.Result?.AddedCameras.FirstOrDefault(d =>
                        d.Device.ServerId == task.CameraId.ServerId &&
                        d.CameraIdAfterAdd == task.CameraId.CameraId);
                    if (installed != null)
                    {
                        // Cameras that were not Supported, or were not found, keep whatever flag
                        // value they already had.
                        installed.Device.SupportsObjectDetection = supportsObjectDetection;
                    }
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
        }

        private async Task CheckImageHealthSupportAsync(WizardState wizardState)
        {
            try
            {
                // Only cameras that received a new camera ID are checked, because the service call
                // needs that ID.
                var addedCameras = wizardState.Result?.AddedCameras?.Where(c => c.CameraIdAfterAdd is not null)?.ToList();
                if (addedCameras is null || !addedCameras.Any())
                {
                    return;
                }

                StatusMessage = Resources.SetupWizard_Status_CheckingImageHealth;

                // All checks are started together, each paired with its camera so the flag can be
                // set directly on it.
                var imageHealthTasks = addedCameras.Select(camera => (
                    Camera: camera,
                    TaskKey: imageHealthService.IsImageHealthSupportedAsync(camera.Device.ServerId, camera.CameraIdAfterAdd!.Value, cts.Token)
                )).ToList();

                // A failure in any check rethrows here, and then no camera's SupportsImageHealth
                // flag is set.
                await Task.WhenAll(imageHealthTasks.Select(x => x.TaskKey));

                foreach (var task in imageHealthTasks)
                {
                    var supportsImageHealth = await task.TaskKey;
                    task.Camera.Device.SupportsImageHealth = supportsImageHealth;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Failures are only logged. The step that follows still marks the page as skipped.
                Log.Warn(ex);
            }
        }

    }
}
