/*
 * Drives the object-detection recording rule for a set of selected cameras. SetConfiguration
 * stores the selection and starts a background fetch. The fetch finds which cameras already have
 * object detection, then asks the analytics facade which of the others can take a scenario. It
 * publishes the camera lists, the incompatibility results and the derived configurable, configured
 * and enabled flags onto the shared RuleStateViewModel, and hands the cameras to the recording
 * settings view model. AddObjectDetectionAsync adds the scenario under a progress dialog and then
 * refreshes through SetConfiguration, while each new fetch cancels the previous one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Properties;
using JetBrains.Annotations;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectDetectionRecordSettings
{
    public partial class EnableObjectDetectionScenarioViewModel : ViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IAnalyticscgFacade analyticscgFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly RuleStateViewModel ruleStateViewModel;
        private readonly ObjectDetectionRecordingSettingsViewModel objectDetectionRecordingSettingsViewModel;
        /// <summary>
        /// Owned by the latest fetch; each new fetch cancels and disposes the previous source
        /// before replacing it, and OnUnloaded cancels, disposes and clears it.
        /// </summary>
        private CancellationTokenSource fetchConfigurationCts;
        /// <summary>
        /// Last selection passed to SetConfiguration; null until the first call, so
        /// AddObjectDetectionAsync and OnComponentFrameworkStarted rely on that call having
        /// happened.
        /// </summary>
        private List<CameraRecordModel> selectedCameras;

        [UsedImplicitly]
        public EnableObjectDetectionScenarioViewModel(
            RuleStateViewModel ruleStateViewModel,
            ObjectDetectionRecordingSettingsViewModel objectDetectionRecordingSettingsViewModel,
            IProgressService progressService,
            IAnalyticscgFacade analyticscgFacade,
            IEventMessenger eventMessenger)
        {
            this.ruleStateViewModel = ruleStateViewModel;
            this.objectDetectionRecordingSettingsViewModel = objectDetectionRecordingSettingsViewModel;
            this.progressService = progressService;
            this.analyticscgFacade = analyticscgFacade;
            this.eventMessenger = eventMessenger;

            ConfigurableCameras = new List<CameraRecordModel>();
            ConfiguredCameras = new List<CameraRecordModel>();
            IncompatibilityReasons = [];
        }

        /// <summary>
        /// Selected cameras without the scenario that the facade reports as ScenarioSupported; each
        /// fetch replaces the whole list rather than changing it in place.
        /// </summary>
        public IReadOnlyList<CameraRecordModel> ConfigurableCameras { get; private set; }

        /// <summary>
        /// Selected cameras for which object detection is already configured, as found by the
        /// latest completed fetch.
        /// </summary>
        public IReadOnlyList<CameraRecordModel> ConfiguredCameras { get; private set; }

        /// <summary>
        /// Each checked, not yet configured camera whose support result is anything other than
        /// ScenarioSupported, paired with that result; cleared at the start of every
        /// SetConfiguration.
        /// </summary>
        public IReadOnlyList<(CameraRecordModel Camera, ObjectDetectionSupportResult Result)> IncompatibilityReasons
        {
            get => Get<IReadOnlyList<(CameraRecordModel Camera, ObjectDetectionSupportResult Result)>>();
            private set => Set(value);
        }

        public bool IsLoading
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribed only while loaded, so a server's component framework start can refresh
            // the cameras on that server.
            eventMessenger.Subscribe<ComponentFrameworkStartedEventArgs>(OnComponentFrameworkStarted);
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            eventMessenger.Unsubscribe<ComponentFrameworkStartedEventArgs>(OnComponentFrameworkStarted);
            // Cancelling stops a running fetch from publishing results after the view is gone.
            fetchConfigurationCts?.Cancel();
            fetchConfigurationCts?.Dispose();
            fetchConfigurationCts = null;
            base.OnUnloaded();
        }

        public async Task<(bool Success, IReadOnlyList<string> Messages)> AddObjectDetectionAsync(IReadOnlyList<CameraRecordModel> camerasToConfigure)
        {
            // The dialog stays up while every camera is processed concurrently; the dictionary
            // maps each camera to its own result code.
            Dictionary<CameraRecordModel, ObjectDetectionResultCode> camerasResults = await progressService
                .ShowProgressAsync(this, (model, ct) => AddObjectDetectionInternalAsync(model, camerasToConfigure, ct))
                .ConfigureAwait(false);

            List<CameraRecordModel> unsuccessfulCameraAdditions = camerasResults.Where(kvp => kvp.Value != ObjectDetectionResultCode.Success).Select(kvp => kvp.Key).ToList();

            // The rule counts as configured only when every camera returned Success; an empty
            // camera list also yields true.
            bool isRuleConfigured = unsuccessfulCameraAdditions.Count == 0;

            // Refreshes against the whole stored selection, not only the cameras just added;
            // passing true on full success lets the fetch force the rule toggle to a definite
            // value.
            SetConfiguration(selectedCameras, isRuleConfigured);

            var messages = new List<string>();
            if (isRuleConfigured)
            {
                return (true, messages);
            }

            // For example one failed camera yields its name, while three failures yield the count
            // resource formatted with "3".
            string cameraLabel = unsuccessfulCameraAdditions.Count == 1 ? unsuccessfulCameraAdditions.First().Camera.Name : Resources.EnableObjectDetectionScenarioCameras.FormatUI(unsuccessfulCameraAdditions.Count.ToString(CultureInfo.InvariantCulture));

            messages.Add(Resources.EnableObjectDetectionScenarioFail.FormatUI(cameraLabel));

            // Cameras refused for having too many scenarios get an extra message naming each of
            // them, joined with commas.
            List<CameraRecordModel> cameraWithTooManyScenariosRule = camerasResults.Where(r => r.Value == ObjectDetectionResultCode.TooManyScenariosForCameraError).Select(r => r.Key).ToList();
            if (cameraWithTooManyScenariosRule.Count > 0)
            {
                string cameraNames = string.Join(", ", cameraWithTooManyScenariosRule.Select(x => x.Camera.Name));
                messages.Add(Resources.AoaTooManyScenarios.FormatUI(cameraNames));
            }

            return (false, messages);
        }

        internal void SetConfiguration(IReadOnlyList<CameraRecordModel> cameraRecordModels, bool isConfiguringCameras = false)
        {
            // Cleared to null so the rule state reads as unknown until the fetch started below
            // publishes a value.
            ruleStateViewModel.IsConfigurable = null;
            ConfigurableCameras = new List<CameraRecordModel>();
            IncompatibilityReasons = [];

            // Copied into a new list so later changes to the caller's list do not alter the stored
            // selection.
            selectedCameras = cameraRecordModels.ToList();

            UpdateConfigurableCameras(isConfiguringCameras);
        }

        private async Task<Dictionary<CameraRecordModel, ObjectDetectionResultCode>> AddObjectDetectionInternalAsync(IProgressViewModel model, IReadOnlyList<CameraRecordModel> camerasToConfigure, CancellationToken ct)
        {
            // Builds the dialog label the same way as the failure message: a single camera's name
            // or the formatted count.
            string cameraLabel = (camerasToConfigure.Count() == 1) ? camerasToConfigure.First().Camera.Name : Resources.EnableObjectDetectionScenarioCameras.FormatUI(camerasToConfigure.Count().ToString(CultureInfo.InvariantCulture));

            model.Title = Resources.EnableObjectDetectionScenarioTitle;
            model.Message = Resources.EnableObjectDetectionScenarioMessage.FormatUI(cameraLabel);

            var tasks = new List<(CameraRecordModel camera, Task<ObjectDetectionResultCode> task)>();

            foreach (CameraRecordModel camera in camerasToConfigure)
            {
                // Each per-camera call is started before any is awaited, so they run concurrently.
                tasks.Add((camera, AddObjectDetectionAsync(camera, ct)));
            }

            await Task.WhenAll(tasks.Select(kvp => kvp.task)).ConfigureAwait(false);

            // All tasks have finished here, so reading Result does not block; duplicate camera
            // entries would make ToDictionary throw on the repeated key.
            return tasks.ToDictionary(kvp => kvp.camera, kvp => kvp.task.Result);
        }

        private void UpdateConfigurableCameras(bool isConfiguringCameras)
        {
            // The fetch is not awaited; its task is passed to CrashOnFaulted instead.
            FetchConfigurationAsync(isConfiguringCameras).CrashOnFaulted();
        }

        private async Task FetchConfigurationAsync(bool isConfiguringCameras)
        {
            // Cancels the previous fetch first, so its checks after each await throw
            // OperationCanceledException and it never overwrites this fetch's results.
            await (fetchConfigurationCts?.CancelAsync() ?? Task.CompletedTask);
            fetchConfigurationCts?.Dispose();

            // cancel existing fetch
            fetchConfigurationCts = new CancellationTokenSource();
            CancellationToken ct = fetchConfigurationCts.Token;

            // With nothing selected, no service call is made and loading ends at once.
            if (selectedCameras.Count == 0)
            {
                IsLoading = false;
                return;
            }

            try
            {
                IsLoading = true;

                var configurableCameras = new List<CameraRecordModel>();

                List<CameraRecordModel> configuredCameras = await GetConfiguredCamerasAsync(selectedCameras, ct);
                ct.ThrowIfCancellationRequested();

                // Only cameras without the scenario are checked for support; when every selected
                // camera is configured, the configurable list stays empty.
                if (configuredCameras.Count != selectedCameras.Count)
                {
                    List<CameraRecordModel> nonConfiguredCameras = selectedCameras.Except(configuredCameras).ToList();
                    configurableCameras = (await GetConfigurableCamerasAsync(nonConfiguredCameras, ct)).ToList();
                    ct.ThrowIfCancellationRequested();
                }

                ConfigurableCameras = configurableCameras;
                ConfiguredCameras = configuredCameras;
                // Example: two configured cameras with enabled rules and no configurable cameras
                // give IsConfigurable false, IsConfigured true and IsRuleEnabled true.
                ruleStateViewModel.IsConfigurable = configurableCameras.Count != 0;
                ruleStateViewModel.IsConfigured = configuredCameras.Count != 0;
                ruleStateViewModel.IsRuleEnabled = GetCommonIsEnabled(configuredCameras, configurableCameras);

                List<CameraRecordModel> unionCameras = configuredCameras.Union(configurableCameras).ToList(); // Since we can't combine by using configuredCameras only as it does not contain not configurable camera
                objectDetectionRecordingSettingsViewModel.SetConfigurationInternal(unionCameras);

                // After an add, the toggle is forced to a definite value: false becomes true and
                // null (mixed) becomes false, while true is left as is.
                if (isConfiguringCameras)
                {
                    if (ruleStateViewModel.IsRuleEnabled == false)
                    {
                        ruleStateViewModel.IsRuleEnabled = true;
                    }
                    else if (ruleStateViewModel.IsRuleEnabled == null)
                    {
                        ruleStateViewModel.IsRuleEnabled = false;
                    }
                }

                IsLoading = false;
            }
            catch (OperationCanceledException)
            {
                // A cancelled run leaves IsLoading as it was, so it does not clear the flag while
                // the fetch that replaced it is still running.
                Log.Warn($"Update configurability for selected cameras was canceled.");
            }
            catch (Exception ex)
            {
                // Other failures are logged and end loading, leaving the lists and rule state as
                // the previous fetch left them.
                Log.Error($"Failed to update configurability for selected cameras. {ex}");
                IsLoading = false;
            }
        }

        /// <summary>
        /// Returns true only when every existing object-detection rule is enabled, at least one
        /// exists and no camera still waits to be configured. If all rules are disabled, there are
        /// no rules, or cameras are pending, it returns false; a mix of enabled and disabled gives
        /// null. With no rules both All checks are true and Any is false, so the result is false.
        /// </summary>
        private static bool? GetCommonIsEnabled(IReadOnlyList<CameraRecordModel> configuredCameras,
            IReadOnlyList<CameraRecordModel> configurableCameras)
        {
            List<RuleModel> existingRules = RecordingMethodHelper.GetRuleModels(configuredCameras.Select(c => c.RecordingInformation), RecordingMethodType.ObjectDetection)
                .ToList();
            bool allEnabled = existingRules.All(r => r.IsEnabled);
            bool allDisabled = existingRules.All(r => !r.IsEnabled);

            if (allEnabled || allDisabled)
            {
                return existingRules.Any(r => r.IsEnabled) && configurableCameras.Count == 0;
            }

            return null;
        }

        private async Task<List<CameraRecordModel>> GetConfiguredCamerasAsync(IEnumerable<CameraRecordModel> cameraRecordModels, CancellationToken ct)
        {
            var tasks = new List<KeyValuePair<CameraRecordModel, Task<bool>>>();
            foreach (CameraRecordModel camera in cameraRecordModels)
            {
                tasks.Add(new KeyValuePair<CameraRecordModel, Task<bool>>(camera, IsObjectDetectionConfiguredAsync(camera, ct)));
            }

            // Results are read only after every per-camera check has finished; the returned order
            // follows the input.
            await Task.WhenAll(tasks.Select(kvp => kvp.Value));

            return tasks.Where(kvp => kvp.Value.Result).Select(kvp => kvp.Key).ToList();
        }

        private async Task<IEnumerable<CameraRecordModel>> GetConfigurableCamerasAsync(List<CameraRecordModel> cameraRecordModels, CancellationToken ct)
        {
            try
            {
                // Cameras are sent as id DTOs and matched back below by camera id plus server id
                // cast to Guid.
                var cameras = cameraRecordModels.Select(camera => camera.Camera.ToCameraIdDto()).ToList();
                IReadOnlyList<(WindowsClientApi.Video.Cameras.CameraIdDto Camera, ObjectDetectionSupportResult Result)> result = await analyticscgFacade.CanAddObjectDetectionScenarioAsync(cameras, ct);
                ct.ThrowIfCancellationRequested();

                // Set as a side effect of the configurability query, before the supported cameras
                // are picked out.
                IncompatibilityReasons = result
                    .Where(r => r.Result != ObjectDetectionSupportResult.ScenarioSupported)
                    .Select(r => (cameraRecordModels.First(c => c.Camera.Id == r.Camera.CameraId && (Guid)c.Camera.ServerId == r.Camera.ServerId), r.Result)).ToList();
                IEnumerable<WindowsClientApi.Video.Cameras.CameraIdDto> configurableCameraIdDtos = result
                    .Where(cameraResult => cameraResult.Result == ObjectDetectionSupportResult.ScenarioSupported)
                    .Select(cameraResult => cameraResult.Camera);

                return cameraRecordModels.Where(camera => configurableCameraIdDtos.Any(cameraDto => cameraDto.CameraId == camera.Camera.Id && cameraDto.ServerId == (Guid)camera.Camera.ServerId)).ToList();
            }
            catch (CommunicationException ex)
            {
                // A communication failure is logged and treated as no configurable cameras,
                // leaving IncompatibilityReasons unchanged.
                Log.Warn(ex);
                return new List<CameraRecordModel>();
            }
        }

        private void OnComponentFrameworkStarted(ComponentFrameworkStartedEventArgs eventArgs)
        {
            Log.Debug($"Component framework has started on {eventArgs.ServerId}");

            // Refreshes only when a selected camera lives on the started server; the rule toggle
            // is not forced because no cameras were just added.
            if (selectedCameras.Any(camera => (Guid)camera.ServerId == eventArgs.ServerId))
            {
                UpdateConfigurableCameras(isConfiguringCameras: false);
            }
        }
    }
}
