/*
 * Shows one camera's live stream inside a view frame and keeps that stream in step with the
 * frame's play state, the camera's server and the per-server camera cache. On Loaded the control
 * takes its view model from DataContext and copies the frame from it. It then resolves the camera
 * against the cache, or puts a removed placeholder in its place, subscribes to camera, cache,
 * server and media-profile events, and finally applies the current play state through
 * InitViewFrame. Later play-state changes go through NewPlayState to start, pause or stop the
 * video control. Server and cache events swap the camera model and restart streaming, and Unloaded
 * removes the handlers it added.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.Overlay;
using Client.Configuration.Cameras.MediaProfiles;
using Client.LiveView.Ptz;
using Client.LiveView.Views.Data;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// Interaction logic for CameraViewFrameControl.xaml
    /// </summary>
    public partial class CameraViewFrameControl : IViewFrameControl
    {
        /// <summary>
        /// Resolved once through ServiceLocator in the constructor and used for the lifetime of the
        /// control.
        /// </summary>
        private readonly ICacheService cacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly IMediaProfileService mediaProfileService;

        /// <summary>
        /// Set in Loaded from the view model's ViewFrame; most methods dereference it without a
        /// null check, so they expect Loaded to have run.
        /// </summary>
        public static readonly DependencyProperty CameraViewFrameProperty =
            DependencyProperty.Register("CameraViewFrame", typeof(CameraViewFrame), typeof(CameraViewFrameControl));

        /// <summary>
        /// The constructor points this at the XAML-named cameraVideoControl element, so the
        /// property and the field reach the same control.
        /// </summary>
        public static readonly DependencyProperty CameraVideoControlProperty =
            DependencyProperty.Register("CameraVideoControl", typeof(CameraVideoControl), typeof(CameraViewFrameControl));

        /// <summary>
        /// The change callback is ignored until the control is loaded; InitViewFrame applies the
        /// view model's state at load instead.
        /// </summary>
        public static readonly DependencyProperty PlayStateProperty =
            DependencyProperty.Register("PlayState", typeof(ViewFramePlayState), typeof(CameraViewFrameControl),
                new PropertyMetadata(PlayStateChanged));

        // The overlay's speaker answers its hot keys in the selected frame only.
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CameraViewFrameControl),
                new PropertyMetadata((d, e) => ((CameraViewFrameControl)d).OverlayControl.SpeakerControlViewModel.IsSelectedAndActive = (bool)e.NewValue));

        public static readonly DependencyProperty IsSelectedForMouseEventsProperty = 
            DependencyProperty.Register("IsSelectedForMouseEvents", typeof(bool), typeof(CameraViewFrameControl));

        /// <summary>
        /// Defaults to false, becomes true only in PauseStreaming when a camera is attached, and is
        /// cleared by every StartStreaming call; MediaProfileChanged reads it to skip restarts
        /// while paused.
        /// </summary>
        public static readonly DependencyProperty IsStreamingPausedProperty =
            DependencyProperty.Register("IsStreamingPaused", typeof(bool), typeof(CameraViewFrameControl), new PropertyMetadata(false));

        /// <summary>
        /// Cache of the camera's server: obtained in Loaded with TryGetCache, so it can stay null,
        /// and replaced in HandleServerAdded with GetCache.
        /// </summary>
        private ICameraCache cameraCache;
        /// <summary>
        /// The menu defined in XAML, captured at load so CameraInfoUpdated can put it back after it
        /// has been cleared.
        /// </summary>
        private ContextMenu savedContextMenu;
        /// <summary>
        /// The DataContext cast at load; OnCameraViewFrameUpdated reads it again from DataContext.
        /// </summary>
        private CameraViewFrameViewModel viewModel;

        public CameraViewFrameControl()
        {
            InitializeComponent();

            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
            this.mediaProfileService = ServiceLocator.Get<IMediaProfileService>();
            this.CameraVideoControl = this.cameraVideoControl;
        }

        public CameraViewFrame CameraViewFrame
        {
            get
            {
                return (CameraViewFrame)this.GetValue(CameraViewFrameProperty);
            }

            set
            {
                this.SetValue(CameraViewFrameProperty, value);
            }
        }

        public CameraVideoControl CameraVideoControl
        {
            get
            {
                return (CameraVideoControl)this.GetValue(CameraVideoControlProperty);
            }

            set
            {
                this.SetValue(CameraVideoControlProperty, value);
            }
        }

        public ViewFramePlayState PlayState
        {
            get
            {
                return (ViewFramePlayState)this.GetValue(PlayStateProperty);
            }

            set
            {
                this.SetValue(PlayStateProperty, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)this.GetValue(IsSelectedProperty);
            }

            set
            {
                this.SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// Reads the graph state straight from the named element rather than through the
        /// CameraVideoControl property.
        /// </summary>
        public bool IsStreamingStopped
        {
            get
            {
                return this.cameraVideoControl.GraphState == Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Stop;
            }
        }

        public bool IsStreamingPaused
        {
            get
            {
                return (bool)this.GetValue(IsStreamingPausedProperty);
            }

            set
            {
                this.SetValue(IsStreamingPausedProperty, value);
            }
        }

        /// <summary>
        /// The camera frame has no nested frame, so it answers with itself.
        /// </summary>
        public IViewFrameControl ChildViewFrameControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Every condition must hold; the placeholder models built in this file have an empty Name
        /// and IsRemoved set, so they never get a menu. Assumes CameraViewFrame.Camera is not null.
        /// </summary>
        private bool CanShowContextMenu
        {
            get
            {
                var camera = this.CameraViewFrame.Camera;

                return camera.Device.NetworkStatus == NetworkStatus.Online &&
                    camera.Device.MaintenanceStatus == MaintenanceStatus.None &&
                    camera.IsEnabled && !camera.IsRemoved && !string.IsNullOrEmpty(camera.Name) &&
                    this.cameraVideoControl.IsVideoShowable;
            }
        }

        /// <summary>
        /// Clearing the video control's camera makes the next StartStreaming see a mismatch and
        /// attach the frame's camera afresh. For example, Playing leads to StartStreaming, which
        /// finds Camera null and assigns the frame's camera.
        /// </summary>
        public void InitViewFrame()
        {
            this.CameraViewFrame.UpdatePtzMode();
            this.CameraViewFrame.UpdateCameraVolumeSetting();
            this.CameraVideoControl.Camera = null;
            this.CameraVideoControl.HasNoRecordings = this.CameraViewFrame.HasNoRecordings;
            this.NewPlayState(this.viewModel.PlayState);
        }

        private static void PlayStateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var cameraViewFrameControl = (CameraViewFrameControl)dependencyObject;

            // Before Loaded the view model and cache are not yet set; Loaded calls InitViewFrame,
            // which applies whatever state is current then.
            if (!cameraViewFrameControl.IsLoaded)
            {
                return;
            }

            cameraViewFrameControl.NewPlayState((ViewFramePlayState)e.NewValue);
        }

        /// <summary>
        /// Any value other than the three handled leaves the stream as it is.
        /// </summary>
        private void NewPlayState(ViewFramePlayState newState)
        {
            switch (newState)
            {
                case ViewFramePlayState.Playing:
                    this.StartStreaming();
                    break;

                case ViewFramePlayState.Paused:
                    this.PauseStreaming();
                    break;

                case ViewFramePlayState.Stopped:
                    this.StopStreaming();
                    break;
            }
        }

        /// <summary>
        /// Replaces the frame's camera with the cache's instance of the same CameraId, or keeps the
        /// current model if the cache has none. A camera with HasNoAccess is left as it is. Called
        /// only when cameraCache is not null.
        /// </summary>
        private void UpdateViewFrame()
        {
            if (this.CameraViewFrame.Camera != null)
            {
                if (this.CameraViewFrame.Camera.HasNoAccess)
                {
                    return;
                }

                var cachedCamera = this.cameraCache.FindById(new CameraId(this.CameraViewFrame.Camera));
                if (cachedCamera != null)
                {
                    this.CameraViewFrame.Camera = cachedCamera;
                }
            }
        }

        /// <summary>
        /// Needs cameraCache to be set. Both branches notify the view model before streaming so
        /// bindings see the new camera model first.
        /// </summary>
        private void FetchCameraAndStartStreaming()
        {
            var camera = this.cameraCache.FindById(new CameraId(this.CameraViewFrame.Camera));

            // Fetch camera from cache
            if (camera != null)
            {
                this.CameraViewFrame.Camera = camera;
                this.NotifyViewModel();
                this.StartStreaming();
            }

            // We are unable to show camera so we set remove to true
            else
            {
                // The placeholder keeps the id and server but has IsCameraServerDisconnected
                // false, so later flushes take the ignoring branch of CameraCache_FlushPerformed
                // instead of reloading again.
                camera = new CameraModel(this.CameraViewFrame.Camera.Id, null, this.CameraViewFrame.Camera.ServerId);
                camera.IsCameraServerDisconnected = false;
                camera.IsRemoved = true;
                camera.Name = string.Empty;

                this.CameraViewFrame.Camera = camera;
                this.NotifyViewModel();
                this.StartStreaming();
            }
        }

        private void NotifyViewModel()
        {
            // The view model is still null if this runs before Loaded.
            this.viewModel?.NotifyAllProperties();
        }

        private void CameraViewFrameControl_Loaded(object sender, RoutedEventArgs e)
        {
            Log.Debug("Loaded");

            // Saved before anything below may clear ContextMenu, so it can be restored later.
            savedContextMenu = ContextMenu;
            this.viewModel = (CameraViewFrameViewModel)this.DataContext;
            ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
            // The overlay's speaker talks push to talk where the camera's speaker only offers that or the user chose it
            // for every duplex speaker.
            this.OverlayControl.SpeakerControlViewModel.UsePushToTalk = this.viewModel.Camera.SpeakerSupport == SpeakerSupportDto.PushToTalk ||
                this.viewModel.Camera.SpeakerSupport == SpeakerSupportDto.BidirectionalPushToTalk ||
                ServiceLocator.Get<Client.Views.Settings.ILiveViewUserSettings>().UsePushToTalkForAllDuplex;
            this.viewModel.AuditLogStart();
            // These closures capture the control; Unloaded swaps them for stubs that return false.
            this.viewModel.CanTakeSnapshotFunc = () => this.CanTakeSnapshot();
            this.viewModel.TakeSnapshotFunc = (openFolder) => this.TakeSnapshot(openFolder);
            this.mediaProfileService.OnMediaProfileChanged += this.MediaProfileChanged;

            this.CameraViewFrame = this.viewModel.ViewFrame;

            // With no frame, loading ends here: no cache, server or camera handlers, and no
            // InitViewFrame, although the media-profile handler and snapshot delegates above are
            // already attached.
            if (this.CameraViewFrame == null)
            {
                return;
            }

            if (this.CameraViewFrame != null)
            {
                this.CameraViewFrame.Updated += this.OnCameraViewFrameUpdated;
            }

            // It's possible for Camera to be null if the camera model doesn't exist in the camera cache.
            // This is common when a server is disconnected (this fact isn't tracked in the camera nor server
            // model, but rather the cache), and the user has opened an old profile which includes the camera
            // of the now disconnected server.
            ServerId serverId;
            if (this.CameraViewFrame.Camera != null)
            {
                serverId = this.CameraViewFrame.Camera.ServerId;
                // A server unknown to the information service marks the camera disconnected and
                // blanks its name. That hides the menu and lets a later cache flush or ServerAdded
                // reload the camera.
                if (!this.serverInformationService.Contains(serverId))
                {
                    this.CameraViewFrame.Camera.IsCameraServerDisconnected = true;
                    this.CameraViewFrame.Camera.Name = string.Empty;
                }

                // Both events only re-evaluate the context menu.
                this.CameraViewFrame.Camera.Updated += this.CameraInfoUpdated;
                this.CameraViewFrame.Camera.CameraDeleted += this.CameraInfoUpdated;
                if (!this.CanShowContextMenu)
                {
                    this.ContextMenu = null;
                }
            }
            else
            {
                // With no camera model, the frame's own ServerId is used and a placeholder with a
                // null id stands in for the camera, with no camera events subscribed.
                serverId = this.CameraViewFrame.ServerId;
                var m = new CameraModel(null, null, this.CameraViewFrame.ServerId);
                m.IsRemoved = true;
                m.Name = string.Empty;

                this.CameraViewFrame.Camera = m;
                this.ContextMenu = null;
            }

            // TryGetCache can return null, for example for a server that is not connected; the
            // cache is then acquired later in HandleServerAdded.
            this.cameraCache = this.cacheService.TryGetCache<ICameraCache>(serverId);
            if (this.cameraCache != null)
            {
                this.cameraCache.FlushPerformed += this.CameraCache_FlushPerformed;
                this.UpdateViewFrame();
            }

            if (this.CameraViewFrame.Camera != null)
            {
                this.serverInformationService.ServerAdded += this.HandleServerAdded;
                this.serverInformationService.ServerRemoved += this.HandleServerRemoved;
            }

            // Runs last so the play state is applied to the camera model resolved above.
            this.InitViewFrame();
        }

        private void OnCameraViewFrameUpdated(object sender, EventArgs e)
        {
            // DataContext is read again because the frame may belong to a different view model by
            // now.
            this.viewModel = (CameraViewFrameViewModel)this.DataContext;
            if (this.viewModel?.ViewFrame?.Camera != null)
            {
                this.CameraVideoControl.Camera = this.viewModel.ViewFrame.Camera;
            }
        }

        private void CameraInfoUpdated(object sender, EventArgs e)
        {
            // Invoke runs the update on the control's dispatcher thread, which setting ContextMenu
            // requires, and waits until it is done.
            this.Dispatcher?.Invoke(new Action(() =>
            {
                this.ContextMenu = this.CanShowContextMenu ? this.savedContextMenu : null;
            }));
        }

        private void CameraViewFrameControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Log.Debug("Unloaded");

            // Stubs keep view-model commands issued after unload from reporting snapshots as
            // available or touching the video control.
            this.viewModel.CanTakeSnapshotFunc = () => false;
            this.viewModel.TakeSnapshotFunc = (openFolder) => false;
            this.viewModel.AuditLogStop();
            this.serverInformationService.ServerAdded -= this.HandleServerAdded;
            this.serverInformationService.ServerRemoved -= this.HandleServerRemoved;
            this.mediaProfileService.OnMediaProfileChanged -= this.MediaProfileChanged;

            if (this.cameraCache != null)
            {
                this.cameraCache.FlushPerformed -= this.CameraCache_FlushPerformed;
            }

            if (this.CameraViewFrame != null)
            {
                this.CameraViewFrame.Updated -= this.OnCameraViewFrameUpdated;
            }

            if (this.CameraViewFrame?.Camera != null)
            {
                this.CameraViewFrame.Camera.Updated -= this.CameraInfoUpdated;
                this.CameraViewFrame.Camera.CameraDeleted -= this.CameraInfoUpdated;
            }
        }

        private void CameraCache_FlushPerformed(object sender, EventArgs e)
        {
            // Reloads only a camera flagged as disconnected. For example, a server returns,
            // HandleServerAdded subscribes because the cache has not been flushed, and this flush
            // then fetches the camera and starts streaming.
            if (this.CameraViewFrame.Camera != null && this.CameraViewFrame.Camera.IsCameraServerDisconnected)
            {
                Log.Debug($"{nameof(this.CameraCache_FlushPerformed)} -- Reloading");
                this.CameraViewFrame.UpdatePtzMode();
                this.CameraViewFrame.UpdateCameraVolumeSetting();
                this.FetchCameraAndStartStreaming();
            }
            else
            {
                Log.Debug($"{nameof(this.CameraCache_FlushPerformed)} -- Ignoring");
            }
        }
        
        private void CameraVideoControl_MediaOpened(object sender, RoutedEventArgs e)
        {
            Log.Debug("Media opened");

            // To avoid possible race condition
            if (this.CameraViewFrame == null)
            {
                Log.Info("CameraViewFrame is null. Leaving media opened callback.");
                return;
            }

            // Recording icon should now be active since we should be in playback mode
            this.CameraInfoUpdated(null, null);

            // The overlay's speaker can talk once the stream is open.
            this.OverlayControl.SpeakerControlViewModel.IsCameraStreaming = true;

            // Git re-evaluate the settings icon
            CommandManager.InvalidateRequerySuggested();
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            // Acts only for a camera already flagged as disconnected whose server is among those
            // added.
            if (this.CameraViewFrame != null &&
                this.CameraViewFrame.Camera != null &&
                this.CameraViewFrame.Camera.IsCameraServerDisconnected &&
                e.ServerIds.Contains(this.CameraViewFrame.Camera.ServerId))
            {
                this.cameraCache = this.cacheService.GetCache<ICameraCache>(this.CameraViewFrame.Camera.ServerId);
                // If the new cache has not been flushed yet, the camera is fetched once
                // FlushPerformed fires; otherwise it is fetched now.
                if (!this.cameraCache.HasBeenFlushed)
                {
                    this.cameraCache.FlushPerformed += this.CameraCache_FlushPerformed;
                }
                else
                {
                    this.FetchCameraAndStartStreaming();
                }
            }
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Any removed server matching the camera's server tears down its stream, whether or
            // not the camera was already flagged.
            if (this.CameraViewFrame != null &&
                this.CameraViewFrame.Camera != null &&
                e.ServerIds.Contains(this.CameraViewFrame.Camera.ServerId))
            {
                if (this.cameraCache != null)
                {
                    this.cameraCache.FlushPerformed -= this.CameraCache_FlushPerformed;
                }
                
                // With the same camera still attached, StartStreaming takes its Refresh branch, so
                // the control is refreshed with the disconnected flag set. cameraCache keeps its
                // old reference.
                this.CameraVideoControl.StopStream();
                this.CameraViewFrame.Camera.IsCameraServerDisconnected = true;
                this.StartStreaming();
            }
        }

        private bool CanTakeSnapshot()
        {
            // Both the video and the user's privileges must allow it; TakeSnapshot below checks
            // only the privileges.
            return this.CameraVideoControl.IsVideoShowable && this.HasPrivilegesForSnapshot();
        }

        private bool TakeSnapshot(bool openFolder)
        {
            if (this.HasPrivilegesForSnapshot())
            {
                Log.Info("ControlEvent - Take snapshot in live view");
                // Returns the video control's own result; without the privilege it returns false
                // without calling the video control.
                return this.CameraVideoControl.TakeSnapshot(openFolder);
            }

            return false;
        }

        private bool HasPrivilegesForSnapshot()
        {
            // Assumes the camera and its UserPrivileges are not null.
            return !this.CameraViewFrame.Camera.UserPrivileges.IsSnapshotPrevented;
        }

        private void StartStreaming()
        {
            // The paused flag is cleared even when the method returns early below.
            this.IsStreamingPaused = false;

            if (this.CameraViewFrame?.Camera == null || this.CameraVideoControl == null)
            {
                return;
            }

            // Three outcomes: a no-access camera is handed over as is, a different camera is
            // attached, and the same camera is only refreshed.
            if (this.CameraViewFrame.Camera.HasNoAccess)
            {
                this.CameraVideoControl.Camera = this.CameraViewFrame.Camera;
                this.NotifyViewModel();
            }
            else if (this.CameraVideoControl.Camera != this.CameraViewFrame.Camera)
            {
                // Resets the control's camera to null before assigning the frame's camera.
                this.CameraVideoControl.Camera = null;
                this.CameraVideoControl.Camera = this.CameraViewFrame.Camera;
                this.NotifyViewModel();
            }
            else
            {
                this.CameraVideoControl.Refresh();
            }
        }

        private void StopStreaming()
        {
            // Does not touch IsStreamingPaused.
            this.CameraVideoControl.CloseStream();
        }

        private void PauseStreaming()
        {
            // A control with no camera cannot pause. This happens, for example, right after
            // InitViewFrame has cleared it for a frame whose state is Paused.
            if (this.CameraVideoControl.Camera != null)
            {
                this.IsStreamingPaused = true;
                this.CameraVideoControl.PauseStream();
            }
            else
            {
                this.CameraVideoControl.Camera = this.CameraViewFrame.Camera;
                // Instead of pausing, the camera is attached and the view model is switched to
                // Playing.
                this.viewModel.PlayState = ViewFramePlayState.Playing;
            }
        }

        private void MediaProfileChanged(object sender, EventArgs e)
        {
            Log.Debug(nameof(this.MediaProfileChanged));
            // Restarts are skipped while paused; the queued work checks the camera again when it
            // runs, since the state may have changed by then.
            if (!this.IsStreamingPaused)
            {
                //restart stream to apply the updated profile
                this.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    if (this.CameraViewFrame != null &&
                        this.CameraViewFrame.Camera != null &&
                        this.CameraViewFrame.Camera.IsEnabled &&
                        this.CameraViewFrame.Camera.Device.MaintenanceStatus == MaintenanceStatus.None)
                    {
                        this.StopStreaming();
                        // After CloseStream the control still holds the same camera, so
                        // StartStreaming refreshes it.
                        this.StartStreaming();
                    }
                }));
            }
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            // A touch anywhere closes an open menu.
            if (this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = false;
            }
        }

        private void OnTouchAndHold(object sender, TouchEventArgs e)
        {
            // The menu is null while CanShowContextMenu is false, so touch-and-hold then opens
            // nothing.
            if (this.ContextMenu != null)
            {
                this.ContextMenu.PlacementTarget = this;
                this.ContextMenu.IsOpen = true;
            }
        }
    }
}
