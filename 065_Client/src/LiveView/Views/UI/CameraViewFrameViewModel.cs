/*
 * Backs one camera tile in a live view layout. It wraps the tile's CameraViewFrame and exposes
 * camera data, lens geometry, fill mode, PTZ state, snapshot hooks and context menu items for
 * binding. Between OnLoaded and OnUnloaded it listens to the frame, the camera, the settings,
 * server connection changes and two menu services. Most of those events raise change notification
 * for every property, so bindings re-read the computed getters. Menu items from both services are
 * merged on the UI thread into one list, and the on-screen control items also feed the overlay.
 */
using Client.Common.AuditLogging;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Telvonex.ClientCommunication.Servers;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.Customization;
using Client.LiveView.CameraFeatures.UI;
using Client.LiveView.OnScreenControl;
using Client.LiveView.OnScreenControl.UI;
using Client.LiveView.Ptz;
using Client.LiveView.Settings;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Controls;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.Views.Cameras;
using ILiveViewUserSettings = Client.Views.Settings.ILiveViewUserSettings;

namespace Client.LiveView.Views.UI
{
    public class CameraViewFrameViewModel : ViewFrameViewModel
    {
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly IPtzCommandService ptzCommandService;
        private readonly IServerInformationService serverInformationService;
        private readonly ILiveViewAuditLog liveViewAuditLog;
        private readonly IDispatcherService dispatcherService;
        private readonly ICustomizationClientSettings customizationClientSettings;
        private readonly IOldOnScreenControlService oldOnScreenControlService;
        private readonly ICameraContextMenuService cameraContextMenuService;

        /// <summary>
        /// Both menu services come from factory delegates and are taken once here. They are only
        /// tied to this frame later, when OnLoaded calls SetCamera and SetCameraViewModel.
        /// </summary>
        public CameraViewFrameViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider, IRenderingClientSettings renderingClientSettings, ILiveViewUserSettings liveViewUserSettings, IPtzCommandService ptzCommandService, IServerInformationService serverInformationService, ILiveViewAuditLog liveViewAuditLog, IDispatcherService dispatcherService, Func<IOldOnScreenControlService> onScreenControlServiceProvider, Func<ICameraContextMenuService> cameraContextMenuServiceProvider, ICustomizationClientSettings customizationClientSettings)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
        {
            this.renderingClientSettings = renderingClientSettings;
            this.ptzCommandService = ptzCommandService;
            this.serverInformationService = serverInformationService;
            this.liveViewAuditLog = liveViewAuditLog;
            this.dispatcherService = dispatcherService;
            this.customizationClientSettings = customizationClientSettings;
            ContextMenuItems = new ObservableCollection<MenuItemViewModelBase>();
            // The snapshot hooks refuse by default, so CanTakeSnapshot and TakeSnapshot return
            // false until a caller assigns real delegates.
            CanTakeSnapshotFunc = () => false;
            TakeSnapshotFunc = openFolder => false;
            NavigateBackCommand = new RelayCommand(NavigateBack);
            SetToHotspotCommand = new RelayCommand(SetToHotspot);
            // Turns on the live streaming start and stop records written by AuditLogStart and
            // AuditLogStop.
            DoAuditLog = true;

            this.cameraContextMenuService = cameraContextMenuServiceProvider();
            this.oldOnScreenControlService = onScreenControlServiceProvider();

            OnScreenControlWindowViewModel = new OnScreenControlWindowViewModel();
            OnScreenControlOverlayViewModel = new OnScreenControlOverlayViewModel();
            CameraFeatureWindowViewModel = new CameraFeatureWindowViewModel();
        }

        public ICommand NavigateBackCommand
        {
            get { return Get<ICommand>("NavigateBackCommand"); }
            set { Set(value, "NavigateBackCommand"); }
        }

        public ICommand SetToHotspotCommand
        {
            get { return Get<ICommand>("SetToHotspotCommand"); }
            set { Set(value, "SetToHotspotCommand"); }
        }

        public ObservableCollection<MenuItemViewModelBase> ContextMenuItems
        {
            get { return Get<ObservableCollection<MenuItemViewModelBase>>("ContextMenuItems"); }
            set { Set(value, "ContextMenuItems"); }
        }

        public OnScreenControlWindowViewModel OnScreenControlWindowViewModel
        {
            get { return Get<OnScreenControlWindowViewModel>("OnScreenControlWindowViewModel"); }
            set { Set(value, "OnScreenControlWindowViewModel"); }
        }

        /// <summary>
        /// The camera feature services' input window for this frame.
        /// </summary>
        public CameraFeatureWindowViewModel CameraFeatureWindowViewModel
        {
            get { return Get<CameraFeatureWindowViewModel>("CameraFeatureWindowViewModel"); }
            set { Set(value, "CameraFeatureWindowViewModel"); }
        }

        public bool IsContextMenuOpen
        {
            get { return Get<bool>("IsContextMenuOpen"); }
            set { Set(value, "IsContextMenuOpen"); }
        }

        public OnScreenControlOverlayViewModel OnScreenControlOverlayViewModel
        {
            get { return Get<OnScreenControlOverlayViewModel>("OnScreenControlOverlayViewModel"); }
            set { Set(value, "OnScreenControlOverlayViewModel"); }
        }

        public bool HasAudio
        {
            get { return Get<bool>("HasAudio"); }
            set
            {
                Set(value, "HasAudio");
                // Copies the value into the underlying CameraViewFrame so the layout data stays in
                // step. This is skipped when there is no layout item or frame, and the cast
                // expects the frame to be a CameraViewFrame.
                if (LayoutItem?.ViewFrame != null)
                    ((CameraViewFrame)LayoutItem.ViewFrame).HasAudio = value;
            }
        }

        /// <summary>
        /// Recomputed on every read through GetFillMode. Bindings see changes through the
        /// notify-all raised when any watched setting changes.
        /// </summary>
        public FillMode FillMode => GetFillMode();

        /// <summary>
        /// True when the selection requirement is off, or when it is on and this frame is selected.
        /// For example, with the setting on and IsSelected false the result is false.
        /// OnIsSelectedChanged re-raises this property.
        /// </summary>
        public bool EnablePtzMovement => (LiveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected)
                                         || !LiveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement;

        public PtzAction PtzAction
        {
            get { return Get<PtzAction>("PtzAction"); }
            set { Set(value, "PtzAction"); }
        }

        public CameraViewFrame ViewFrame => (CameraViewFrame)base.ViewFrame;

        /// <summary>
        /// Builds a new drag payload on each read. It carries this view model under the
        /// IViewFrameViewModel type key plus a ViewDropData for the layout item, so a drop target
        /// can read either one.
        /// </summary>
        public object DataObject
        {
            get
            {
                var dataObject = new DataObject();
                dataObject.SetData(typeof(IViewFrameViewModel), this);
                dataObject.SetData(new ViewDropData(LayoutItem));
                return dataObject;
            }
        }

        /// <summary>
        /// Falls back to CameraModel.NullCamera, so a missing frame or camera gives a placeholder
        /// object instead of null.
        /// </summary>
        public CameraModel Camera => ViewFrame?.Camera ?? CameraModel.NullCamera;

        public bool IsLoaded { get; private set; }

        public string ServerName
        {
            get
            {
                // Reads ViewFrame.Camera directly rather than Camera. The result is an empty
                // string when there is no camera or the server lookup finds nothing.
                if (ViewFrame.Camera == null)
                    return string.Empty;

                var server = serverInformationService.TryGetServerInformation(ViewFrame.Camera.ServerId);
                return server == null ? string.Empty : server.Name;
            }
        }

        public override bool IsDewarpSupported => ViewFrame.IsDewarpSupported;

        /// <summary>
        /// The null camera maps to CameraCapabilities.NullCapabilities; any other camera reports
        /// its own capabilities.
        /// </summary>
        public CameraCapabilities Capabilities => Camera == CameraModel.NullCamera ? CameraCapabilities.NullCapabilities : Camera.Capabilities;

        public Func<bool> CanTakeSnapshotFunc { get; set; }

        public Func<bool, bool> TakeSnapshotFunc { get; set; }

        /// <summary>
        /// Packs the three radial distortion coefficients into a vector, or a zero vector when the
        /// camera has no lens parameters.
        /// </summary>
        public Vector3D RadialDistortionParameters => Camera.Capabilities.LensParameters != null
            ? new Vector3D(Camera.Capabilities.LensParameters.RadialDistortionX, Camera.Capabilities.LensParameters.RadialDistortionY, Camera.Capabilities.LensParameters.RadialDistortionZ)
            : default(Vector3D);

        /// <summary>
        /// The cast binds to Y before the multiply, so the height is the truncated optical centre Y
        /// doubled. For example, a Y of 540.7 becomes 540, giving 1080. Without lens parameters the
        /// result is 0.
        /// </summary>
        public int NativeImageHeight => (int)OpticalCenter.Y * 2;

        public Vector OpticalCenter => Camera.Capabilities.LensParameters != null
                                       ? new Vector(Camera.Capabilities.LensParameters.OpticalCenterX, Camera.Capabilities.LensParameters.OpticalCenterY)
                                       : default(Vector);

        /// <summary>
        /// Wires every change source and then hands this view model to both menu services. Each
        /// menu handler is attached before its service receives the frame, so an update raised by
        /// that call is already handled. OnUnloaded undoes each subscription made here.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            IsLoaded = true;

            if (ViewFrame != null)
                ViewFrame.Updated += OnViewFrameUpdated;

            if (ViewFrame?.Camera != null)
                ViewFrame.Camera.Updated += OnCameraInfoOnUpdated();

            LiveViewUserSettings.PropertyChanged += OnClientSettingsChanged;
            renderingClientSettings.PropertyChanged += OnClientSettingsChanged;
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;

            cameraContextMenuService.MenuItemsUpdated += OnMenuItemsUpdated;
            cameraContextMenuService.SetCamera(this);

            oldOnScreenControlService.MenuItemsUpdated += OnMenuItemsUpdated;
            oldOnScreenControlService.ResponseRetrieved += OnResponseRetrieved;
            oldOnScreenControlService.SetCameraViewModel(this);
        }

        /// <summary>
        /// Detaches this frame from each menu service with UnsetCamera and UnsetDevice before
        /// removing that service's handlers.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            IsLoaded = false;

            if (ViewFrame != null)
                ViewFrame.Updated -= OnViewFrameUpdated;

            if (ViewFrame?.Camera != null)
                ViewFrame.Camera.Updated -= OnCameraInfoOnUpdated();

            LiveViewUserSettings.PropertyChanged -= OnClientSettingsChanged;
            renderingClientSettings.PropertyChanged -= OnClientSettingsChanged;
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;

            cameraContextMenuService.UnsetCamera();
            cameraContextMenuService.MenuItemsUpdated -= OnMenuItemsUpdated;

            oldOnScreenControlService.UnsetDevice();
            oldOnScreenControlService.MenuItemsUpdated -= OnMenuItemsUpdated;
            oldOnScreenControlService.ResponseRetrieved -= OnResponseRetrieved;
        }

        /// <summary>
        /// When auditing is on, records the start of live streaming for the camera's id and server.
        /// AuditLogStop records the matching stop.
        /// </summary>
        public override void AuditLogStart()
        {
            if (DoAuditLog)
            {
                if (Camera != null)
                {
                    liveViewAuditLog.LiveStreamingStarted(Camera.Id, Camera.ServerId);
                }
                else
                {
                    Log.Info("Camera is not set for audit logging.");
                }
            }
        }

        public override void AuditLogStop()
        {
            if (DoAuditLog)
            {
                if (Camera != null)
                {
                    liveViewAuditLog.LiveStreamingStopped(Camera.Id, Camera.ServerId);
                }
                else
                {
                    Log.Info("Camera is not set for audit logging.");
                }
            }
        }

        /// <summary>
        /// Delegates to the replaceable hook, which refuses unless the constructor default has been
        /// replaced.
        /// </summary>
        public override bool CanTakeSnapshot()
        {
            return CanTakeSnapshotFunc();
        }

        public override bool TakeSnapshot(bool openFolder)
        {
            return TakeSnapshotFunc(openFolder);
        }

        public override void StopPtzMovement(IViewFrameViewModel viewFrameViewModel)
        {
            // A stop is sent only if the customization setting SendPtzStop is on and the given
            // frame is null or does not show this camera's id. For example, passing a frame that
            // shows the same camera sends nothing. The stop itself is a zero-speed continuous
            // pan/tilt followed by a zero-speed zoom.
            var sendPtzStop = (viewFrameViewModel == null || !viewFrameViewModel.HasCamera(Camera.Id)) && customizationClientSettings.SendPtzStop;
            if (sendPtzStop)
            {
                ptzCommandService.ContinuousPanAndTilt(Camera, 0, 0); // Stop any panning or tilting
                ptzCommandService.ContinuousZoom(Camera, 0);          // Stop Zooming
            }
        }

        /// <summary>
        /// Every PTZ shortcut goes through UpdatePtzAction, so it returns false and changes nothing
        /// while the frame is not selected.
        /// </summary>
        public override bool ZoomIn()
        {
            return UpdatePtzAction(PtzAction.ZoomIn);
        }

        public override bool ZoomOut()
        {
            return UpdatePtzAction(PtzAction.ZoomOut);
        }

        public override bool RestoreZoom()
        {
            return UpdatePtzAction(PtzAction.RestoreZoom);
        }

        public override bool PanLeft()
        {
            return UpdatePtzAction(PtzAction.PanLeft);
        }

        public override bool PanRight()
        {
            return UpdatePtzAction(PtzAction.PanRight);
        }

        public override bool TiltDown()
        {
            return UpdatePtzAction(PtzAction.TiltDown);
        }

        public override bool TiltUp()
        {
            return UpdatePtzAction(PtzAction.TiltUp);
        }

        public void GotoPreset(string presetName, string presetToken)
        {
            ptzCommandService.GotoPreset(Camera, presetName, presetToken, true);
        }

        public void RefreshPresets()
        {
            ptzCommandService.RefreshPresets(Camera);
        }

        public void NotifyAllProperties()
        {
            NotifyAllPropertiesChanged();
        }

        protected override void OnIsSelectedChanged(bool value)
        {
            base.OnIsSelectedChanged(value);

            // EnablePtzMovement depends on IsSelected, so its binding has to be refreshed whenever
            // selection changes.
            OnPropertiesChanged(() => EnablePtzMovement);
        }

        private void OnResponseRetrieved(object sender, OnScreenControlResponseEventArgs e)
        {
            OnScreenControlOverlayViewModel.AddResponse(e.Response);
        }

        /// <summary>
        /// Returns whether the action was accepted. Only a selected frame stores it in PtzAction,
        /// which bound controls observe.
        /// </summary>
        private bool UpdatePtzAction(PtzAction action)
        {
            if (!IsSelected)
                return false;

            PtzAction = action;

            return true;
        }

        /// <summary>
        /// Whichever service raised the event, both lists are rebuilt from scratch on the UI
        /// thread, because the two services share ContextMenuItems. Context menu items come first,
        /// then on-screen control items, and the latter are also copied into the overlay's
        /// Features. A null result from a service adds nothing. For example, 2 context items and 3
        /// on-screen items give 5 menu entries, 3 features and HasFeatures true.
        /// </summary>
        private void OnMenuItemsUpdated(object sender, EventArgs e)
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                ContextMenuItems.Clear();
                OnScreenControlOverlayViewModel.Features.Clear();
                var contextMenuItems = cameraContextMenuService.GetMenuItems();
                var oldOnScreenControlMenuItems = oldOnScreenControlService.GetMenuItems();

                if (contextMenuItems != null)
                {
                    foreach (var contextMenuItem in contextMenuItems)
                        ContextMenuItems.Add(contextMenuItem);
                }

                if (oldOnScreenControlMenuItems != null)
                {
                    foreach (var oldOnScreenControlMenuItem in oldOnScreenControlMenuItems)
                    {
                        ContextMenuItems.Add(oldOnScreenControlMenuItem);
                        OnScreenControlOverlayViewModel.Features.Add(oldOnScreenControlMenuItem);
                    }
                }

                // HasFeatures is false exactly when the on-screen control service supplied no
                // items.
                OnScreenControlOverlayViewModel.HasFeatures = OnScreenControlOverlayViewModel.Features.Any();
            });
        }

        private void NavigateBack()
        {
            ViewPageViewModel.ToggleSplitViewSingleView();
        }

        /// <summary>
        /// Builds a handler that raises change notification for every property when the camera's
        /// information updates.
        /// </summary>
        private EventHandler<EventArgs> OnCameraInfoOnUpdated()
        {
            return (sender, args) => NotifyAllPropertiesChanged();
        }

        private void OnViewFrameUpdated(object sender, EventArgs e)
        {
            NotifyAllProperties();
        }

        private void OnClientSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// A frame that supports dewarping always gets Uniform, whatever the user setting.
        /// Otherwise the setting maps directly, except UniformToFill, which holds only while the
        /// frame is in a grid and falls back to Uniform elsewhere. An unknown setting value throws.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "We do provide the variable name...")]
        private FillMode GetFillMode()
        {
            if (IsDewarpSupported)
                return FillMode.Uniform;

            switch (LiveViewUserSettings.FillMode)
            {
                case Client.Views.Settings.FillMode.None:
                    return FillMode.None;
                case Client.Views.Settings.FillMode.Uniform:
                    return FillMode.Uniform;

                case Client.Views.Settings.FillMode.UniformToFill:
                    return IsInGrid ? FillMode.UniformToFill : FillMode.Uniform;

                default:
                    throw new ArgumentOutOfRangeException("LiveViewUserSettings.FillMode");
            }
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs args)
        {
            // Reacts only to a transition into Connected, so repeated Connected notices and other
            // states are ignored.
            if (args.CurrentState == ServerConnectionState.Connected && args.PreviousState != ServerConnectionState.Connected)
            {
                // Only this camera's server matters. The refresh makes ServerName and the other
                // computed getters be read again.
                if (args.ServerId == ViewFrame?.Camera?.ServerId)
                {
                    NotifyAllPropertiesChanged();
                }
            }
        }
    }
}
