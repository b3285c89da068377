/*
 * Backs the editor for a motion-detection rule trigger. Initialization adopts the trigger being
 * edited or builds a new one. It fills Cameras with this server's cameras that support motion
 * detection and that the user can access, and reselects the trigger's camera. Selecting a camera
 * writes its ids into the trigger and starts a cancellable fetch of that camera's motion-detection
 * configuration page, which the edit command's can-execute check depends on. Editing asks for
 * confirmation on disabled cameras, requires at least one media profile and then opens the
 * configuration dialog. Validation only needs a selected camera.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Motion
{
    internal class MotionDetectionTriggerViewModel : StandardSelectableTriggerViewModelBase
    {
        private readonly ICacheService cacheService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewService viewService;
        private readonly IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IMotionDetectionVersionChecker motionDetectionVersionChecker;
        /// <summary>
        /// Replaced on every SelectedCamera change, so only the fetch for the latest selection can
        /// publish its result.
        /// </summary>
        private CancellationTokenSource? cts;

        public IConcurrentObservableCollection<CameraModel> Cameras { get; } = new ConcurrentObservableCollection<CameraModel>();

        public MotionDetectionTriggerViewModel(
            ICacheService cacheService,
            ICameraCacheService cameraCacheService,
            IViewService viewService,
            IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade,
            IMediaProfileService mediaProfileService,
            IMotionDetectionVersionChecker motionDetectionVersionChecker)
            : base(
                Resources.MotionDetection,
                Resources.MotionDetection,
                Resources.AddTriggerDialog_MotionTriggerDescription,
                TriggerType.MotionDetection,
                "motion_detection",
                UserInteractionTelemetryResources.MotionDetection,
                "create-motion-detection-triggers")
        {
            this.cacheService = cacheService;
            this.cameraCacheService = cameraCacheService;
            this.viewService = viewService;
            this.motionDetectionConfigurationPageFacade = motionDetectionConfigurationPageFacade;
            this.mediaProfileService = mediaProfileService;
            this.motionDetectionVersionChecker = motionDetectionVersionChecker;

            // Holds the not-supported page until a selected camera's page has been fetched.
            MotionDetectionConfigurationPageDto = new NotSupportedMotionConfigurationPageDto();

            // A missing permission cache or permissions object counts as no permission, so the
            // command stays unavailable.
            EditMotionDetectionCommand = new RelayCommandAsync(EditMotionDetectionAsync, () =>
                ServerId != Telvonex.ClientCommunication.Servers.ServerId.Empty &&
                SelectedCamera != null &&
                MotionDetectionConfigurationPageDto.IsConfigurable &&
                (cacheService.GetCache<IUserPermissionCache>(ServerId)?.Permissions?.CanManageCameras ?? false));
        }

        public ICommand EditMotionDetectionCommand { get; }

        public CameraModel? SelectedCamera
        {
            get => Get<CameraModel?>();
            set
            {
                Set(value);
                // The trigger is written directly, so Trigger must be assigned before
                // SelectedCamera. Selecting null clears both the camera id and the device id.
                Trigger.Camera = value?.Id;
                Trigger.Device = value?.Device?.Id;

                // Cancelling the previous source stops a slow reply for an earlier camera from
                // overwriting the page of the current one.
                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();
                var token = cts.Token;
                // A property setter cannot await, so the fetch is started and left to run.
                _ = SetIsValidVmdVersionAsync(value, token).CrashOnFaulted();
            }
        }

        public MotionDetectionTriggerModel Trigger
        {
            get => Get<MotionDetectionTriggerModel>();
            set => Set(value);
        }

        public TimeSpan Hysteresis
        {
            // Reads zero when there is no trigger. The setter drops writes in that case and raises
            // the change itself, because the value lives on the trigger rather than in this view
            // model's own storage.
            get => this.Trigger?.Hysteresis ?? TimeSpan.Zero;
            set
            {
                if (this.Trigger is null)
                {
                    return;
                }

                this.Trigger.Hysteresis = value;
                OnPropertyChanged();
            }
        }

        public IMotionDetectionConfigurationPageDto MotionDetectionConfigurationPageDto
        {
            get => Get<IMotionDetectionConfigurationPageDto>();
            set => Set(value);
        }

        public override Task<(bool, TriggerModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // The trigger is returned even when validation fails, and the caller decides based on
            // the flag.
            return Task.FromResult((OnValidate(), (TriggerModel)Trigger));
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, TriggerModel? modelToEdit, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // A new trigger starts with no camera and no device, bound to the current ServerId.
            Trigger = modelToEdit is MotionDetectionTriggerModel triggerModel ? triggerModel : new MotionDetectionTriggerModel(null, null, ServerId);

            Cameras.Clear();
            // Only cameras on this server that support motion detection and that the user has
            // access to can be chosen.
            Cameras.AddRange(cameraCacheService
                .CameraList
                .Where(c => c.ServerId == ServerId && c.Capabilities.HasMotionDetection && c.UserPrivileges.HasAccess));

            if (Trigger.Camera is int triggerCamera)
            {
                // If the edited trigger's camera is not in the filtered list, this assigns null,
                // and the setter then clears the trigger's camera and device ids.
                SelectedCamera = Cameras.FirstOrDefault(c => c.Id == Trigger.Camera);
            }

            return Task.CompletedTask;
        }

        protected override bool OnValidate()
        {
            // The hysteresis value is not checked; a selected camera is the only requirement.
            return SelectedCamera is not null;
        }

        private async Task EditMotionDetectionAsync()
        {
            if (SelectedCamera is null)
            {
                return;
            }

            try
            {
                Log.Info("ControlEvent - Execute edit motion detection");

                // For a disabled camera, answering No aborts the edit. Any other answer continues.
                if (!SelectedCamera.IsEnabled)
                {
                    if (viewService.ShowMessageBoxWithTelemetry(this, Resources.EditConfigurationForDisabledCamera, this.Name, MessageBoxButton.YesNo, MessageBoxImage.Question, UserInteractionTelemetryResources.EditDisabledCamera) == MessageBoxResult.No)
                    {
                        Log.Info("Edit motion detection - the camera is disabled and the user decided not to edit");
                        return;
                    }

                    Log.Info("Edit motion detection - the camera is disabled but the user decided to edit anyway");
                }

                // Without any media profile the dialog is not opened, and an error box is shown
                // instead.
                if (await ProfilesAreMissingAsync())
                {
                    _ = viewService.ShowMessageBoxWithTelemetry(this, Resources.MotionDetectionTriggerDialog_NoProfilesFound, Resources.MotionDetectionConfigurationDialog_Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.MissingVideoProfileForMotionDetection);
                    return;
                }

                // The dialog accepts several camera and page pairs; here it gets only the selected
                // camera with its fetched page.
                var cameras = new List<(CameraModel, IMotionDetectionConfigurationPageDto)>
                {
                    (this.SelectedCamera, MotionDetectionConfigurationPageDto)
                };

                // The dialog is owned by the view's owner window, falling back to the
                // application's main window, and runs with no cancellation.
                await this.motionDetectionVersionChecker.OpenMotionDetectionConfigurationDialogAsync(
                    new WindowWrapper(
                        View.FindOwner() ?? System.Windows.Application.Current?.MainWindow),
                    cameras,
                    default);
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so a failed open does not fault the
                // command.
                Log.Error($"Failed to open motion detection settings dialog: {e}");
            }
        }

        private async Task<bool> ProfilesAreMissingAsync()
        {
            // Requests profiles for the selected camera only, without cancellation, and uses the
            // first result.
            var mediaProfiles = (await this.mediaProfileService.GetCameraMediaProfilesAsync(new[] { new CameraId(this.SelectedCamera!) }, CancellationToken.None)).FirstOrDefault();
            // Profiles count as missing when there is no result or all three are null. A single
            // profile is enough to continue.
            return mediaProfiles == null || (mediaProfiles.HighProfile == null && mediaProfiles.MediumProfile == null && mediaProfiles.LowProfile == null);
        }

        private async Task SetIsValidVmdVersionAsync(CameraModel? camera, CancellationToken ct)
        {
            // For a null camera or id the page is not reset and nothing is fetched.
            if (camera?.Id is not { } id)
            {
                return;
            }

            // Resetting before the fetch keeps the edit command disabled while loading, and also
            // if the fetch fails or is cancelled.
            MotionDetectionConfigurationPageDto = new NotSupportedMotionConfigurationPageDto();

            try
            {
                var value = await motionDetectionConfigurationPageFacade.GetOrDefaultAsync(
                    (ServerIdDto)camera.ServerId, id, ct);

                // Checked after the await, so a result that arrives after a newer selection is
                // discarded.
                ct.ThrowIfCancellationRequested();

                MotionDetectionConfigurationPageDto = value;
            }
            catch (OperationCanceledException)
            {
                // nothing to do here as we're no longer interest in the result
            }
            catch (CommunicationException)
            {
                // ignoring because this shouldn't be considered a failure when it's just a communication issue
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Other non-fatal errors are logged and rethrown into the task started by the
                // SelectedCamera setter.
                Log.Warn(e);
                throw;
            }
        }
    }
}
