/*
 * Hosts a manual record/stop button and a speaker/audio control over a video view, bridging
 * dependency properties to two view models and three services fetched from a service locator. On
 * Loaded it reads the bound camera's manual recording state and subscribes to server add/remove
 * events and to that server's camera-cache recording events. It also pushes camera, door-station
 * and view-frame values into the speaker view model. Unloaded removes these subscriptions. A
 * record-button click moves ManualRecorderStatus to the next state at once and asks the recorder
 * service to start or stop, and later cache events overwrite the status with the reported state.
 * Mouse wheel and right-button-up input is re-raised after hit testing is switched off, so it can
 * be routed past the overlay.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.Speaker;
using Client.Configuration.Cameras.Record;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Client.Common.UI.Controls.Overlay
{
    public partial class OverlayViewControl
    {
        public static readonly DependencyProperty IsManualRecorderControlVisibleProperty = DependencyProperty.Register(nameof(IsManualRecorderControlVisible), typeof(bool), typeof(OverlayViewControl));
        /// <summary>
        /// The change callback only logs the transition; it does not act on the new status.
        /// </summary>
        public static readonly DependencyProperty ManualRecorderStatusProperty = DependencyProperty.Register(nameof(ManualRecorderStatus), typeof(RecorderStatus), typeof(OverlayViewControl), new PropertyMetadata(ManualRecorderStatus_PropertyCallback));
        /// <summary>
        /// The change callback forwards the new camera's ID to the manual buttons view model.
        /// </summary>
        public static readonly DependencyProperty ManualRecorderCameraProperty = DependencyProperty.Register(nameof(ManualRecorderCamera), typeof(CameraModel), typeof(OverlayViewControl), new PropertyMetadata(ManualRecorderCamera_PropertyCallback));
        public static readonly DependencyProperty CanRecordVideoProperty = DependencyProperty.Register(nameof(CanRecordVideo), typeof(bool), typeof(OverlayViewControl));
        public static readonly DependencyProperty IsAudioControlVisibleProperty = DependencyProperty.Register(nameof(IsAudioControlVisible), typeof(bool), typeof(OverlayViewControl));
        public static readonly DependencyProperty AudioVolumeProperty = DependencyProperty.Register(nameof(AudioVolume), typeof(double), typeof(OverlayViewControl));
        /// <summary>
        /// The change callback copies the new value into the speaker view model, the reverse of
        /// SpeakerControlAudioMutedChanged.
        /// </summary>
        public static readonly DependencyProperty IsAudioMutedProperty = DependencyProperty.Register("IsAudioMuted", typeof(bool), typeof(OverlayViewControl), new FrameworkPropertyMetadata(IsAudioMutedChanged));
        /// <summary>
        /// The change callback forwards the ID to the speaker view model and recomputes speaker
        /// visibility.
        /// </summary>
        public static readonly DependencyProperty SpeakerDeviceIdProperty = DependencyProperty.Register(nameof(SpeakerDeviceId), typeof(IdDto), typeof(OverlayViewControl), new FrameworkPropertyMetadata(SpeakerDeviceIdChanged));
        public static readonly DependencyProperty SpeakerControlViewModelProperty = DependencyProperty.Register(nameof(SpeakerControlViewModel), typeof(ISpeakerControlViewModel), typeof(OverlayViewControl));
        public static readonly DependencyProperty ManualButtonsContainerViewModelProperty = DependencyProperty.Register(nameof(ManualButtonsContainerViewModel), typeof(IManualButtonsContainerViewModel), typeof(OverlayViewControl));
        public static readonly DependencyProperty IsFadedInProperty = DependencyProperty.Register(nameof(IsFadedIn), typeof(bool), typeof(OverlayViewControl));
        public static readonly DependencyProperty RecordTextProperty = DependencyProperty.Register("RecordText", typeof(string), typeof(OverlayViewControl));
        public static readonly DependencyProperty StopTextProperty = DependencyProperty.Register("StopText", typeof(string), typeof(OverlayViewControl));
        public static readonly DependencyProperty BottomMarginProperty = DependencyProperty.Register("BottomMargin", typeof(double), typeof(OverlayViewControl));
        public static readonly DependencyProperty IsDoorStationProperty = DependencyProperty.Register(nameof(IsDoorStation), typeof(bool), typeof(OverlayViewControl), new FrameworkPropertyMetadata(IsDoorStationChanged));
        public static readonly DependencyProperty ViewFrameIdProperty = DependencyProperty.Register(nameof(ViewFrameId), typeof(int?), typeof(OverlayViewControl), new PropertyMetadata(null));
        public static readonly DependencyProperty CameraIdProperty = DependencyProperty.Register(nameof(CameraId), typeof(int?), typeof(OverlayViewControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ServerIdProperty = DependencyProperty.Register(nameof(ServerId), typeof(ServerId), typeof(OverlayViewControl), new PropertyMetadata(default(ServerId)));
        /// <summary>
        /// Defaults to true, so the speaker control shows unless this is cleared, but
        /// SetSpeakerControlVisibility still requires CameraId and SpeakerDeviceId.
        /// </summary>
        public static readonly DependencyProperty IsSpeakerControlVisibleProperty = DependencyProperty.Register(nameof(IsSpeakerControlVisible), typeof(bool), typeof(OverlayViewControl), new PropertyMetadata(true));
        private readonly IManualRecorderService manualRecorderService;
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;

        /// <summary>
        /// Created on Loaded and unregistered on Unloaded; it feeds mute changes from the speaker
        /// view model back into IsAudioMuted.
        /// </summary>
        private PropertyObserver<ISpeakerControlViewModel> isAudioMutedObserver;
        /// <summary>
        /// Set on Loaded when the camera's server cache is available, and replaced by
        /// HandleServerAdded when that server is added; null until then.
        /// </summary>
        private ICameraCache cameraCache;

        /// <summary>
        /// InitializeComponent runs first; afterwards the services and both view models are
        /// resolved, and the property callbacks below write into these view models.
        /// </summary>
        public OverlayViewControl()
        {
            InitializeComponent();
            this.manualRecorderService = ServiceLocator.Get<IManualRecorderService>();
            this.ManualButtonsContainerViewModel = ServiceLocator.Get<IManualButtonsContainerViewModel>();
            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.SpeakerControlViewModel = ServiceLocator.Get<ISpeakerControlViewModel>();
        }
                
        public bool IsFadedIn
        {
            get { return (bool)GetValue(IsFadedInProperty); }
            set { SetValue(IsFadedInProperty, value); }
        }

        public string RecordText
        {
            get { return (string)GetValue(RecordTextProperty); }
            set { SetValue(RecordTextProperty, value); }
        }

        public string StopText
        {
            get { return (string)GetValue(StopTextProperty); }
            set { SetValue(StopTextProperty, value); }
        }

        public double BottomMargin
        {
            get { return (double)GetValue(BottomMarginProperty); }
            set { SetValue(BottomMarginProperty, value); }
        }

        public bool IsManualRecorderControlVisible
        {
            get { return (bool)GetValue(IsManualRecorderControlVisibleProperty); }
            set { SetValue(IsManualRecorderControlVisibleProperty, value); }
        }

        public RecorderStatus ManualRecorderStatus
        {
            get { return (RecorderStatus)GetValue(ManualRecorderStatusProperty); }
            set { SetValue(ManualRecorderStatusProperty, value); }
        }

        public CameraModel ManualRecorderCamera
        {
            get { return (CameraModel)GetValue(ManualRecorderCameraProperty); }
            set { SetValue(ManualRecorderCameraProperty, value); }
        }

        public bool CanRecordVideo
        {
            get { return (bool)GetValue(CanRecordVideoProperty); }
            set { SetValue(CanRecordVideoProperty, value); }
        }

        /// <summary>
        /// True only when a camera is bound and it carries an Id; every later use of
        /// ManualRecorderCamera.Id.Value is guarded by this check.
        /// </summary>
        public bool IsManualRecorderCameraSet
        {
            get
            {
                if (ManualRecorderCamera == null) return false;
                if (ManualRecorderCamera.Id == null) return false;

                return true;
            }
        }

        public bool IsAudioControlVisible
        {
            get { return (bool)GetValue(IsAudioControlVisibleProperty); }
            set { SetValue(IsAudioControlVisibleProperty, value); }
        }
        
        public double AudioVolume
        {
            get { return (double)GetValue(AudioVolumeProperty); }
            set { SetValue(AudioVolumeProperty, value); }
        }

        public bool IsAudioMuted
        {
            get { return (bool)GetValue(IsAudioMutedProperty); }
            set { SetValue(IsAudioMutedProperty, value); }
        }

        public IdDto SpeakerDeviceId
        {
            get { return (IdDto)GetValue(SpeakerDeviceIdProperty); }
            set { SetValue(SpeakerDeviceIdProperty, value); }
        }

        public ISpeakerControlViewModel SpeakerControlViewModel
        {
            get { return (ISpeakerControlViewModel)GetValue(SpeakerControlViewModelProperty); }
            set { SetValue(SpeakerControlViewModelProperty, value); }
        }

        public IManualButtonsContainerViewModel ManualButtonsContainerViewModel
        {
            get { return (IManualButtonsContainerViewModel)GetValue(ManualButtonsContainerViewModelProperty); }
            set { SetValue(ManualButtonsContainerViewModelProperty, value); }
        }

        public bool IsDoorStation
        {
            get { return (bool)GetValue(IsDoorStationProperty); }
            set { SetValue(IsDoorStationProperty, value); }
        }

        public int? ViewFrameId
        {
            get { return (int?)GetValue(ViewFrameIdProperty); }
            set { SetValue(ViewFrameIdProperty, value); }
        }

        public int? CameraId
        {
            get { return (int?)GetValue(CameraIdProperty); }
            set { SetValue(CameraIdProperty, value); }
        }

        public ServerId ServerId
        {
            get { return (ServerId)GetValue(ServerIdProperty); }
            set { SetValue(ServerIdProperty, value); }
        }

        public bool IsSpeakerControlVisible
        {
            get { return (bool)GetValue(IsSpeakerControlVisibleProperty); }
            set { SetValue(IsSpeakerControlVisibleProperty, value); }
        }

        private static void ManualRecorderStatus_PropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The third argument is the camera model object itself, formatted through its string
            // form.
            Log.Debug("Manual recording status changed from: \"{0}\" to \"{1}\". Camera ID = {2}.", (RecorderStatus)e.OldValue, (RecorderStatus)e.NewValue, ((OverlayViewControl)d).ManualRecorderCamera);
        }

        /// <summary>
        /// A null camera or one without an Id leaves the manual buttons view model's previous
        /// CameraId in place. For example, a camera with Id 7 on server S produces CameraId(7, S).
        /// </summary>
        private static void ManualRecorderCamera_PropertyCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            OverlayViewControl viewer = (OverlayViewControl)sender;
            CameraModel newCamera = (CameraModel)e.NewValue;

            if (newCamera != null)
            {
                if (newCamera.Id != null)
                {
                    viewer.ManualButtonsContainerViewModel.CameraId = new CameraId(newCamera.Id.Value, newCamera.ServerId);
                }
            }
        }

        private void OverlayControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.RecordText = Properties.Resources.ManualRecorderButton_Rec;
            this.StopText = Properties.Resources.ManualRecorderButton_Stop;
            // The observer reports later mute changes; the direct call on the next line copies the
            // current mute state immediately.
            this.isAudioMutedObserver = new PropertyObserver<ISpeakerControlViewModel>(this.SpeakerControlViewModel)
                .RegisterHandler(s => s.IsAudioMuted, this.SpeakerControlAudioMutedChanged);
            this.SpeakerControlAudioMutedChanged(this.SpeakerControlViewModel);

            // Reset first, so that without a usable camera the button click hits the Unknown case
            // and does nothing.
            this.ManualRecorderStatus = RecorderStatus.Unknown;
            if (this.IsManualRecorderCameraSet == true)
            {
                this.ManualRecorderStatus = RecordingStateToStatus(ManualRecorderCamera.RecordingStates.ManualRecordingState);
                // These subscriptions exist only when a camera is set. Unloaded removes them
                // unconditionally, which is harmless for ordinary events that were never
                // subscribed.
                this.serverInformationService.ServerAdded      += this.HandleServerAdded;
                this.serverInformationService.ServerRemoving   += this.HandleServerRemoving;

                // When TryGetCache yields null, no recording-state subscription is made here and
                // CanRecordVideo keeps its value; HandleServerAdded can attach later.
                this.cameraCache = this.cacheService.TryGetCache<ICameraCache>(this.ManualRecorderCamera.ServerId);
                if (this.cameraCache != null)
                {
                    this.cameraCache.RecordingStateChanged += this.OnRecordingStateChanged;
                    IUserPermissionCache userPermissionCache = this.cacheService.GetCache<IUserPermissionCache>(this.ManualRecorderCamera.ServerId);
                    // Recording is allowed according to the live-video permission of the camera's
                    // server.
                    this.CanRecordVideo = userPermissionCache.Permissions.CanAccessLiveVideo;
                }
            }

            // The speaker's camera is built from the CameraId and ServerId properties, not from
            // ManualRecorderCamera. These three values are pushed only here, and CameraId and
            // ViewFrameId have no change callbacks, so later changes to them do not reach the view
            // model.
            this.SpeakerControlViewModel.CameraId = this.CameraId.HasValue ? new IdDto(this.ServerId, this.CameraId.Value) : null;
            this.SpeakerControlViewModel.IsDoorStation = this.IsDoorStation;
            this.SpeakerControlViewModel.ViewFrameId = this.ViewFrameId;
            this.SetSpeakerControlVisibility();
        }

        /// <summary>
        /// Visibility needs all three conditions: a CameraId of 5 with IsSpeakerControlVisible true
        /// but a null SpeakerDeviceId gives false. It is recomputed only on Loaded and when
        /// SpeakerDeviceId changes.
        /// </summary>
        private void SetSpeakerControlVisibility()
        {
            this.SpeakerControlViewModel.IsSpeakerControlVisible = this.CameraId != null && this.IsSpeakerControlVisible && this.SpeakerDeviceId != null;
        }

        /// <summary>
        /// Reverses the subscriptions made on Loaded.
        /// </summary>
        private void OverlayControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.isAudioMutedObserver.UnregisterHandler(s => s.IsAudioMuted);
            if(this.serverInformationService != null)
            {
                this.serverInformationService.ServerAdded -= this.HandleServerAdded;
                this.serverInformationService.ServerRemoving -= this.HandleServerRemoving;
            }

            if (this.cameraCache != null)
            {
                this.cameraCache.RecordingStateChanged -= this.OnRecordingStateChanged;
            }
        }

        /// <summary>
        /// The handler reacts only when the added servers include the manual camera's server. It
        /// then resubscribes to that server's camera cache and refreshes the record permission.
        /// ManualRecorderStatus is left until the next recording-state event.
        /// </summary>
        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            if (this.IsManualRecorderCameraSet == false || e.ServerIds.Contains(this.ManualRecorderCamera.ServerId) == false)
            {
                return;
            }

            this.cameraCache = this.cacheService.GetCache<ICameraCache>(this.ManualRecorderCamera.ServerId);
            this.cameraCache.RecordingStateChanged += this.OnRecordingStateChanged;
            IUserPermissionCache userPermissionCache = this.cacheService.GetCache<IUserPermissionCache>(this.ManualRecorderCamera.ServerId);
            this.CanRecordVideo = userPermissionCache.Permissions.CanAccessLiveVideo;
        }

        /// <summary>
        /// For the camera's own server, recording-state events are dropped and recording is
        /// disabled. The cameraCache reference is kept.
        /// </summary>
        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            if (this.IsManualRecorderCameraSet == false || e.ServerIds.Contains(this.ManualRecorderCamera.ServerId) == false)
            {
                return;
            }

            this.cameraCache.RecordingStateChanged -= this.OnRecordingStateChanged;
            this.CanRecordVideo = false;
        }

        private void ManualRecorderButton_Click(object sender, RoutedEventArgs e)
        {
            // The click is marked handled before any check, so it never bubbles to parents, even
            // when it is ignored.
            e.Handled = true;

            if (!this.IsManualRecorderCameraSet)
            {
                return;
            }

            // A server unknown to the information service is logged and the click is ignored.
            if (this.serverInformationService.Contains(this.ManualRecorderCamera.ServerId) == false)
            {
                Log.Info("Server offline.");
                return;
            }

            // The status is set before the service call completes; OnRecordingStateChanged later
            // replaces it with the reported state. Offline and Teardown start recording, moving to
            // Setup. Setup stops, moving to Offline, and Recording stops, moving to Teardown. The
            // returned tasks are not awaited.
            switch (this.ManualRecorderStatus)
            {
                case RecorderStatus.Offline:
                {
                    Log.Info("Start manual recording. Camera ID = {0}.", this.ManualRecorderCamera);
                    ManualRecorderStatus = RecorderStatus.Setup;
                    this.manualRecorderService.StartAsync(this.ManualRecorderCamera.ServerId, this.ManualRecorderCamera.Id.Value).FailOnFaulted();
                }
                break;

                case RecorderStatus.Setup:
                {
                    Log.Info("Stop manual recording. Camera ID = {0}.", this.ManualRecorderCamera);
                    ManualRecorderStatus = RecorderStatus.Offline;
                    this.manualRecorderService.StopAsync(this.ManualRecorderCamera.ServerId, this.ManualRecorderCamera.Id.Value).FailOnFaulted();
                }
                break;

                case RecorderStatus.Recording:
                {
                    Log.Info("Stop manual recording. Camera ID = {0}.", this.ManualRecorderCamera);
                    ManualRecorderStatus = RecorderStatus.Teardown;
                    this.manualRecorderService.StopAsync(this.ManualRecorderCamera.ServerId, this.ManualRecorderCamera.Id.Value).FailOnFaulted();
                }
                break;

                case RecorderStatus.Teardown:
                {
                    Log.Info("Start manual recording. Camera ID = {0}.", this.ManualRecorderCamera);
                    ManualRecorderStatus = RecorderStatus.Setup;
                    this.manualRecorderService.StartAsync(this.ManualRecorderCamera.ServerId, this.ManualRecorderCamera.Id.Value).FailOnFaulted();
                }
                break;

                // Unknown, the state set on Loaded when no camera is usable, makes the button do
                // nothing.
                case RecorderStatus.Unknown:
                    break;

                default:
                {
                    // Any enum value not listed above throws.
                    throw Asserter.FailException("Unknown recorder status: {0}", ManualRecorderStatus);
                }
            }
        }

        /// <summary>
        /// Prevent double click from passing to parent window, causing it to go fullscreen/minimized
        /// </summary>
        private void OverlayViewControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Hit testing is switched off and the original event is handled. A copy with the same
        /// device, timestamp and delta is then posted at Input priority and processed through
        /// InputManager as a PreviewMouseWheel event. Because the copy runs after the current
        /// routing ends and while the overlay ignores hit tests, it can be routed to elements under
        /// the overlay; hit testing is restored afterwards.
        /// </summary>
        private void OverlayViewControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            this.IsHitTestVisible = false;
            e.Handled = true;

            Dispatcher.BeginInvoke(DispatcherPriority.Input, (ThreadStart)delegate
            {
                MouseWheelEventArgs newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                newEvent.RoutedEvent = PreviewMouseWheelEvent;
                InputManager.Current.ProcessInput(newEvent);
                this.IsHitTestVisible = true;
            });
        }

        private void OverlayViewControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This needs to be handled for context menu to work
            IsHitTestVisible = false;
            e.Handled = true;

            Dispatcher.BeginInvoke(DispatcherPriority.Input, (ThreadStart)delegate
            {
                // The copy is raised as a generic MouseUp event carrying the changed button, using
                // the same deferred, hit-test-off approach as the wheel handler.
                MouseButtonEventArgs newEvent = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton);
                newEvent.RoutedEvent = MouseUpEvent;
                InputManager.Current.ProcessInput(newEvent);
                IsHitTestVisible = true;
            });
        }

        /// <summary>
        /// Maps each recording state to the status of the same name. Any other value fails the
        /// assertion, and Offline is returned if the assertion returns.
        /// </summary>
        private static RecorderStatus RecordingStateToStatus(RecordingState state)
        {
            switch (state)
            {
                case RecordingState.Offline:
                    return RecorderStatus.Offline;

                case RecordingState.Setup:
                    return RecorderStatus.Setup;

                case RecordingState.Recording:
                    return RecorderStatus.Recording;

                case RecordingState.Teardown:
                    return RecorderStatus.Teardown;
            }

            Asserter.Requires(false);
            return RecorderStatus.Offline;
        }

        /// <summary>
        /// The status update is posted to the control's dispatcher instead of being applied here.
        /// </summary>
        private void OnRecordingStateChanged(object sender, RecordingStateChangedEventArgs e)
        {
            if (!this.IsManualRecorderCameraSet)
            {
                return;
            }

            Dispatcher?.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate {
                // Checked again inside the posted work because the camera can change before the
                // work runs. Only events for the bound camera's Id are applied: with camera 7
                // bound, an event for camera 9 is ignored.
                if (this.ManualRecorderCamera != null &&
                e?.Camera?.RecordingStates?.ManualRecordingState != null &&
                this.ManualRecorderCamera.Id == e.Camera.Id)
                {
                    this.ManualRecorderStatus = RecordingStateToStatus(e.Camera.RecordingStates.ManualRecordingState);
                }
            });
        }

        /// <summary>
        /// Besides forwarding the ID, the visibility is recomputed, because SpeakerDeviceId is one
        /// of its three conditions.
        /// </summary>
        private static void SpeakerDeviceIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OverlayViewControl viewer = (OverlayViewControl)d;
            
            viewer.SpeakerControlViewModel.SpeakerDeviceId = (IdDto)e.NewValue;
            viewer.SetSpeakerControlVisibility();
        }

        /// <summary>
        /// Keeps the speaker view model's door-station flag in step after Loaded, which pushed only
        /// the initial value.
        /// </summary>
        private static void IsDoorStationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OverlayViewControl viewer = (OverlayViewControl)d;
            viewer.SpeakerControlViewModel.IsDoorStation = (bool)e.NewValue;
        }

        private static void IsAudioMutedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OverlayViewControl viewer = (OverlayViewControl)d;
            viewer.SpeakerControlViewModel.IsAudioMuted = (bool)e.NewValue;
        }

        /// <summary>
        /// Setting IsAudioMuted fires IsAudioMutedChanged, which writes the same value back to the
        /// view model. The dependency property raises no further callback when the value is
        /// unchanged.
        /// </summary>
        private void SpeakerControlAudioMutedChanged(ISpeakerControlViewModel speakerControlViewModel)
        {
            this.IsAudioMuted = speakerControlViewModel.IsAudioMuted;
        }
    }
}
