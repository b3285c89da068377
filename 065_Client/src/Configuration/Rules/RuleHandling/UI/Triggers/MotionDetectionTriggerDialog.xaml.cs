/*
 * Edits a motion detection trigger: the user picks one camera from the server's cached cameras and
 * sets a hysteresis, and OK writes the camera, its device and the hysteresis back into the trigger
 * model. ServerId and Trigger must be set before the window loads, because loading filters the
 * camera list by ServerId and preselects the trigger's camera. Each change of SelectedCamera
 * starts an asynchronous lookup of that camera's motion detection configuration page DTO and
 * cancels any earlier lookup, so only the latest selection can store its result. The edit command
 * checks for a disabled camera and for missing media profiles before it opens the configuration
 * dialog with that DTO.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Common.UI.Controls;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public partial class MotionDetectionTriggerDialog : ChromeWindow, ITriggerDialog
    {
        #region Dependency properties

        public static readonly DependencyProperty CameraListProperty = DependencyProperty.Register("Cameras", typeof(ObservableCollection<CameraModel>), typeof(MotionDetectionTriggerDialog));

        /// <summary>
        /// Every change, including the preselection made on load, runs OnSelectedCameraChanged,
        /// which starts the DTO lookup.
        /// </summary>
        public static readonly DependencyProperty SelectedCameraProperty =
            DependencyProperty.Register("SelectedCamera", typeof(CameraModel), typeof(MotionDetectionTriggerDialog), new FrameworkPropertyMetadata(OnSelectedCameraChanged));

        /// <summary>
        /// The registered type is MotionDetectionTriggerModel, so SetValue rejects other trigger
        /// models and the casts in the Trigger getter and on OK hold for any stored value.
        /// </summary>
        public static readonly DependencyProperty TriggerProperty = DependencyProperty.Register("Trigger", typeof(MotionDetectionTriggerModel), typeof(MotionDetectionTriggerDialog));
        
        public static readonly DependencyProperty HysteresisProperty = DependencyProperty.Register("Hysteresis", typeof(TimeSpan), typeof(MotionDetectionTriggerDialog));

        /// <summary>
        /// Until a lookup for the selected camera succeeds, the value is a
        /// NotSupportedMotionConfigurationPageDto, and that is what the edit command passes on if
        /// no lookup has finished.
        /// </summary>
        public static readonly DependencyProperty MotionDetectionConfigurationPageDtoProperty = DependencyProperty.Register("MotionDetectionConfigurationPageDto", typeof(IMotionDetectionConfigurationPageDto), typeof(MotionDetectionTriggerDialog), new PropertyMetadata(new NotSupportedMotionConfigurationPageDto()));

        #endregion

        private readonly ICacheService cacheService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewService viewService;
        private readonly IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade;
        private readonly IMediaProfileService mediaProfileService;
        /// <summary>
        /// Belongs to the lookup in flight; each selection change replaces it and cancels the
        /// previous one.
        /// </summary>
        private CancellationTokenSource cts = new();

        public MotionDetectionTriggerDialog()
        {
            cacheService = ServiceLocator.Get<ICacheService>();
            viewService = ServiceLocator.Get<IViewService>();
            cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            mediaProfileService = ServiceLocator.Get<IMediaProfileService>();
            motionDetectionConfigurationPageFacade = ServiceLocator.Get<IMotionDetectionConfigurationPageFacade>();

            InitializeComponent();
        }

        #region Public properties

        /// <summary>
        /// Must be set before loading: the camera filter and the permission check both use it, and
        /// ServerId.Empty keeps editing disabled.
        /// </summary>
        public ServerId ServerId { get; set; }

        public ObservableCollection<CameraModel> Cameras
        {
            get { return (ObservableCollection<CameraModel>)GetValue(CameraListProperty); }
            set { SetValue(CameraListProperty, value); }
        }

        public CameraModel SelectedCamera
        {
            get { return (CameraModel)GetValue(SelectedCameraProperty); }
            set { SetValue(SelectedCameraProperty, value); }
        }

        public TriggerModel Trigger
        {
            get { return (MotionDetectionTriggerModel)GetValue(TriggerProperty); }
            set { SetValue(TriggerProperty, value); }
        }

        public TimeSpan Hysteresis
        {
            get { return (TimeSpan)GetValue(HysteresisProperty); }
            set { SetValue(HysteresisProperty, value); }
        }

        public IMotionDetectionConfigurationPageDto MotionDetectionConfigurationPageDto
        {
            get { return (IMotionDetectionConfigurationPageDto)GetValue(MotionDetectionConfigurationPageDtoProperty); }
            set { SetValue(MotionDetectionConfigurationPageDtoProperty, value); }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Being async void, it catches and logs every exception so none escapes the handler. A
        /// disabled camera first needs a Yes from the user, then a camera with no media profile
        /// stops with an error, and only then is the configuration dialog opened.
        /// </summary>
        private async void ExecuteEditMotionDetection(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Log.Info("ControlEvent - Execute edit motion detection");
                if (!SelectedCamera.IsEnabled)
                {
                    var dialogResult = viewService.ShowMessageBoxWithTelemetry(
                        this, Properties.Resources.EditConfigurationForDisabledCamera, Title,
                        MessageBoxButton.YesNo, MessageBoxImage.Warning,
                        UserInteractionTelemetryResources.EditDisabledCamera);

                    if (dialogResult == MessageBoxResult.No)
                    {
                        Log.Info("Edit motion detection - the camera is disabled and the user decided not to edit");
                        return;
                    }

                    Log.Info("Edit motion detection - the camera is disabled but the user decided to edit anyway");
                }

                if (await ProfilesAreMissingAsync())
                {
                    viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.MotionDetectionTriggerDialog_NoProfilesFound,
                        Properties.Resources.MotionDetectionConfigurationDialog_Title, MessageBoxButton.OK, MessageBoxImage.Error,
                        UserInteractionTelemetryResources.MissingVideoProfileForMotionDetection);

                    return;
                }

                var motionDetectionVersionChecker = ServiceLocator.Get<IMotionDetectionVersionChecker>();
                List<(CameraModel, IMotionDetectionConfigurationPageDto)> cameras = [new(SelectedCamera, MotionDetectionConfigurationPageDto)];
                await motionDetectionVersionChecker.OpenMotionDetectionConfigurationDialogAsync(new WindowWrapper(this), cameras);
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to open motion detection settings dialog: {ex}");
            }
        }

        /// <summary>
        /// Asks for the selected camera's profiles only and uses the first entry. They count as
        /// missing when nothing comes back or when high, medium and low are all null; a camera with
        /// just a LowProfile passes.
        /// </summary>
        private async Task<bool> ProfilesAreMissingAsync()
        {
            var list = await mediaProfileService.GetCameraMediaProfilesAsync([new CameraId(SelectedCamera)], CancellationToken.None);
            var cameraMediaProfilesDto = list.FirstOrDefault();

            return cameraMediaProfilesDto == null ||
                   (cameraMediaProfilesDto.HighProfile == null && cameraMediaProfilesDto.MediumProfile == null
                                                               && cameraMediaProfilesDto.LowProfile == null);
        }

        /// <summary>
        /// Editing needs a loaded window, a selected camera and a set ServerId, and then the
        /// CanManageCameras permission from that server's user permission cache.
        /// </summary>
        private void CanExecuteEditMotionDetection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;

            if (IsLoaded && SelectedCamera != null && ServerId != ServerId.Empty)
            {
                var cache = cacheService.GetCache<IUserPermissionCache>(ServerId);                
                e.CanExecute = cache.Permissions.CanManageCameras;
            }
            else
            {
                e.CanExecute = false;
            }
        }
       
        /// <summary>
        /// Relies on CanExecuteOKCommand having required a selected camera; after storing the ids
        /// and hysteresis, setting DialogResult to true closes the modal dialog.
        /// </summary>
        private void ExecuteOKCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute OK");
            ((MotionDetectionTriggerModel)Trigger).Camera = SelectedCamera.Id;
            ((MotionDetectionTriggerModel)Trigger).Device = SelectedCamera.Device.Id;
            ExportHysteresis();
            DialogResult = true;
        }

        private void CanExecuteOKCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedCamera != null;
            e.Handled = true;
        }

        #endregion

        private void ExportHysteresis()
        {
            ((MotionDetectionTriggerModel)Trigger).Hysteresis = Hysteresis;
        }

        /// <summary>
        /// Offers only cameras on this server that have motion detection and that the user can
        /// access. An existing trigger's camera is looked up in the whole cache by id and server,
        /// not in that filtered list, and set as SelectedCamera, which starts the DTO lookup, and
        /// as the combo box item.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);  
            Cameras = new ObservableCollection<CameraModel>(cameraCacheService.CameraList.Where(c => c.ServerId == ServerId && c.Capabilities.HasMotionDetection && c.UserPrivileges.HasAccess));
            if (Trigger is MotionDetectionTriggerModel trigger)
            {
                if (trigger.Camera != null)
                {
                    var cameraId = new CameraId(trigger.Camera, trigger.ServerId);
                    SelectedCamera = cameraCacheService.FindCamera(cameraId);
                    ComboBoxCameras.SelectedItem = SelectedCamera;
                }

                // Copied even when the trigger has no camera yet.
                Hysteresis = trigger.Hysteresis;
            }
        }

        /// <summary>
        /// Only a non-null CameraModel starts a lookup; clearing the selection leaves the current
        /// DTO and any lookup in flight untouched. Because this callback is synchronous, the task
        /// is handed to CrashOnFaulted instead of being awaited.
        /// </summary>
        private static void OnSelectedCameraChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MotionDetectionTriggerDialog control)
            {
                if (e.NewValue is CameraModel camera)
                {
                    control.OnSelectedCameraChangedAsync(camera).CrashOnFaulted();
                }
            }
        }

        /// <summary>
        /// The new source is stored before the old one is cancelled, so only this lookup's token
        /// stays live. The DTO is reset at once so the edit command never sees the previous
        /// camera's page. Cancellation and CommunicationException both end quietly with that
        /// default; other non-fatal errors are logged and rethrown.
        /// </summary>
        private async Task OnSelectedCameraChangedAsync([NotNull] CameraModel camera)
        {
            var oldCts = cts;
            var newCts = new CancellationTokenSource();
            cts = newCts;
            await oldCts.CancelAsync();

            MotionDetectionConfigurationPageDto = new NotSupportedMotionConfigurationPageDto();
            try
            {
                await SetIsValidVmdVersionAsync(camera, newCts.Token);
            }
            catch (OperationCanceledException)
            {
                // Expected when a new selection-change request supersedes this one.
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Continue with the default “not supported” DTO instead of crashing.
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                throw;
            }
        }

        /// <summary>
        /// A camera without an Id keeps the not-supported DTO. The token is checked again after the
        /// await: if camera A's lookup returns after B was selected, A's token is already
        /// cancelled, so A's page never reaches the property.
        /// </summary>
        private async Task SetIsValidVmdVersionAsync([NotNull] CameraModel camera, CancellationToken ct)
        {
            if (camera.Id is not { } cameraIdInt)
            {
                return;
            }

            var newDto = await motionDetectionConfigurationPageFacade.GetOrDefaultAsync(
                (ServerIdDto)camera.ServerId, cameraIdInt, ct);
            ct.ThrowIfCancellationRequested();

            MotionDetectionConfigurationPageDto = newDto;
        }
    }
}
