/*
 * Drives a live camera tile by keeping its child view models in step with it: the manual buttons,
 * the recorder button, the PTZ autotracking control, the camera view buttons and the on-screen
 * control window. Property setters pass the surface size, frame, selection and activity on to
 * those children. OnLoaded subscribes to settings, camera, privilege and menu-service events, and
 * OnUnloaded removes them again. Menu items from the live-module and on-screen-control services
 * are merged and raised through MenuItemsUpdated, but only while the module is both loaded and
 * enabled. When data save mode is not Disabled, changes in user activity send data-save
 * notifications keyed by the stream's surface id.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.Cameras.Data;
using Client.Common.MediaStreaming;
using Client.Common.UI;
using Client.Common.AuditLogging;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Common.UI.Customization;
using Client.Common.UserActivityMonitoring;
using Client.Views.Cameras.Modules.Live.Private;
using Client.Views.OnScreenControl;
using Client.Views.OnScreenControl.UI;
using Client.Views.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using ICameraViewButtonControlViewModelProvider = System.Func<Client.Common.UI.Controls.Streaming.CameraStream.ICameraStreamModule, Client.Common.UI.Controls.CameraViewButtons.ICameraViewButtonControlViewModel>;
using IPtzAutotrackingControlViewModelProvider = System.Func<Client.Common.UI.Controls.Streaming.CameraStream.ICameraStreamModule, Client.Common.UI.Controls.Streaming.Live.PtzAutotracking.IPtzAutotrackingControlViewModel>;

namespace Client.Views.Cameras.Modules.Live
{
    /// <summary>
    /// Implements both ILiveCameraViewModule interfaces: the one in this namespace and the one in
    /// Cameras.
    /// </summary>
    public class LiveCameraViewModule :
        LiveModuleBase,
        ILiveCameraViewModule,
        Cameras.ILiveCameraViewModule
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly ILiveModuleMenuItemService liveModuleMenuItemService;
        private readonly IOnScreenControlMenuItemService onScreenControlMenuItemService;
        private readonly IUserPermissionsCacheService permissionsCacheService;
        private readonly IExclusivelyListeningNotificationService exclusivelyListeningNotificationService;
        private readonly IDataSaveModeNotificationService dataSaveModeNotificationService;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Set by OnLoaded and cleared by OnUnloaded; LiveModuleOnMenuItemsUpdated ignores events
        /// while it is false.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Held only by LiveModuleOnMenuItemsUpdated, so its clear-and-refill of the window's
        /// Features runs one call at a time.
        /// </summary>
        private readonly object onScreenControlsLock = new object();

        /// <summary>
        /// The child view models are assigned here, before any override setter can run after
        /// construction, because VideoSurfaceSize, CameraViewFrame and the selection setters
        /// dereference them without null checks.
        /// </summary>
        public LiveCameraViewModule(
            IDispatcherService dispatcherService,
            IRenderingClientSettings renderingClientSettings,
            IManualButtonsContainerViewModel manualButtonsContainerViewModel,
            ICameraViewButtonControlViewModelProvider cameraViewButtonControlViewModelProvider,
            IPtzAutotrackingControlViewModelProvider autotrackingControlViewModelProvider,
            ILiveViewUserSettings liveViewUserSettings,
            IManualRecorderButtonViewModel manualRecorderButtonViewModel,
            ILiveModuleMenuItemService liveModuleMenuItemService,
            IOnScreenControlMenuItemService onScreenControlMenuItemService,
            ILiveViewAuditLog liveViewAuditLog,
            IUserPermissionsCacheService permissionsCacheService,
            OnScreenControlWindowViewModel onScreenControlWindowViewModel,
            ICustomizationClientSettings customizationClientSettings,
            IExclusivelyListeningNotificationService exclusivelyListeningNotificationService,
            IZoomNotificationService zoomNotificationService,
            IDataSaveModeNotificationService dataSaveModeNotificationService,
            IUserActivityMonitoringService userInteractionService,
            IServerInformationService serverInformationService) : base(
                renderingClientSettings,
                liveViewAuditLog,
                customizationClientSettings,
                zoomNotificationService,
                dispatcherService)
        {
            ManualButtonsContainerViewModel = manualButtonsContainerViewModel;
            // Both providers receive this module as their ICameraStreamModule, so each child is
            // bound to this tile.
            PtzAutotrackingControlViewModel = autotrackingControlViewModelProvider(this);
            CameraViewButtonControlViewModel = cameraViewButtonControlViewModelProvider(this);
            this.dispatcherService = dispatcherService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.liveModuleMenuItemService = liveModuleMenuItemService;
            this.onScreenControlMenuItemService = onScreenControlMenuItemService;
            this.permissionsCacheService = permissionsCacheService;
            this.exclusivelyListeningNotificationService = exclusivelyListeningNotificationService;
            this.dataSaveModeNotificationService = dataSaveModeNotificationService;
            this.serverInformationService = serverInformationService;
            UserInteractionService = userInteractionService;
            // Marks the autotracking control as serving a live source rather than recorded video.
            PtzAutotrackingControlViewModel.IsLiveSource = true;
            ManualRecorderButtonViewModel = manualRecorderButtonViewModel;
            OnScreenControlWindowViewModel = onScreenControlWindowViewModel;
            // The permission is read each time the command runs, not at construction, so a
            // permission change takes effect without rebuilding the module; without access the
            // command does nothing.
            InstantReplayCommand = new RelayCommand(() =>
            {
                if (permissionsCacheService.TotalPermissions.CanAccessRecordedVideo)
                {
                    RequestChangeToModule<InstantReplay.InstantReplayCameraViewModule>();
                }
            });
        }

        public event EventHandler<EventArgs<bool>> SelectionRequested;

        /// <summary>
        /// Carries the merged menu list; it is raised only through RequestUpdateMenuItem, which
        /// checks IsEnabled first.
        /// </summary>
        public event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

        public ICommand InstantReplayCommand { get; }

        public IManualButtonsContainerViewModel ManualButtonsContainerViewModel
        {
            get => Get<IManualButtonsContainerViewModel>();
            set => Set(value);
        }
        public IManualRecorderButtonViewModel ManualRecorderButtonViewModel
        {
            get => Get<IManualRecorderButtonViewModel>();
            set => Set(value);
        }

        public OnScreenControlWindowViewModel OnScreenControlWindowViewModel
        {
            get => Get<OnScreenControlWindowViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// The size is forwarded so the on-screen control window and the autotracking overlay use
        /// the same surface dimensions as the video.
        /// </summary>
        public override BindableSize VideoSurfaceSize
        {
            get => Get<BindableSize>();
            set
            {
                Set(value);
                OnScreenControlWindowViewModel.VideoSurfaceSize = value;
                PtzAutotrackingControlViewModel.VideoSurfaceSize = value;
            }
        }

        /// <summary>
        /// The frame always goes to the buttons and autotracking children. The manual buttons and
        /// recorder are updated only when both Camera and CameraId are present; otherwise they keep
        /// their previous camera.
        /// </summary>
        public override Client.Views.Data.CameraViewFrame CameraViewFrame
        {
            get => Get<Client.Views.Data.CameraViewFrame>();
            set
            {
                Set(value);
                CameraViewButtonControlViewModel.CameraViewFrame = value;
                PtzAutotrackingControlViewModel.CameraViewFrame = value;

                if (value?.Camera != null && value.CameraId != null)
                {
                    // The id is combined with the frame's server id, so the same camera id on two
                    // servers gives distinct keys.
                    ManualButtonsContainerViewModel.CameraId = new CameraId(value.CameraId.Value, value.CameraServerId);
                    ManualRecorderButtonViewModel.Camera = value.Camera;
                }
            }
        }

        public override bool IsActive
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Both this setter and the IsSelected setter recompute the conjunction, because a
                // change to either flag can flip it.
                PtzAutotrackingControlViewModel.IsSelectedAndActive = IsSelected && IsActive;
            }
        }

        public override bool IsSelected
        {
            get => Get<bool>();
            set
            {
                Set(value);
                PtzAutotrackingControlViewModel.IsSelectedAndActive = IsSelected && IsActive;
                // When selection is required before PTZ, becoming selected raises
                // EnablePtzMovement 400 ms later from a background task, so bindings see it turn
                // true only after that delay. Deselection, or the setting being off, raises it at
                // once.
                if (value && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
                {
                    _ = Task.Run(async () =>
                    {
                        await Task.Delay(400);
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                    }).CrashOnFaulted();
                }
                else
                {
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                }
            }
        }

        public IUserActivityMonitoringService UserInteractionService
        {
            get => Get<IUserActivityMonitoringService>();
            set => Set(value);
        }

        /// <summary>
        /// With the setting off this is always true; with it on it equals IsSelected. For example,
        /// setting on and not selected gives false.
        /// </summary>
        public bool EnablePtzMovement
        {
            get { return liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected || !liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement; }
        }

        public Func<bool> IsInContainer { get; set; }

        /// <summary>
        /// Camera and privilege handlers are attached only if a camera is present at load time; a
        /// frame assigned later is not subscribed until the next load.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // Set before the initial refresh below, otherwise that call would return at the
            // isLoaded gate.
            isLoaded = true;
            liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;
            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.Camera.PropertyChanged += CameraOnPropertyChanged;
                CameraViewFrame.Camera.UserPrivileges.PropertyChanged += UserPrivilegesOnPropertyChanged;
                onScreenControlMenuItemService.SetLiveModule(this, this, CameraViewFrame.Camera);
            }

            onScreenControlMenuItemService.MenuItemsUpdated += LiveModuleOnMenuItemsUpdated;
            onScreenControlMenuItemService.ResponseRetrieved += LiveModuleOnResponseRetrieved;
            // Subscribed after the handlers are attached, so cache events cannot arrive before
            // someone listens.
            onScreenControlMenuItemService.SubscribeToOnScreenControlsCacheEvent();

            liveModuleMenuItemService.SetOwner(this);
            liveModuleMenuItemService.MenuItemsUpdated += LiveModuleOnMenuItemsUpdated;

            RenderingClientSettings.PropertyChanged += OnRenderingClientSettingsPropertyChanged;
            // Activity is tracked only when data save mode is on;
            // OnRenderingClientSettingsPropertyChanged keeps this subscription in step with later
            // setting changes.
            if (RenderingClientSettings.DataSaveMode != DataSaveMode.Disabled)
            {
                UserInteractionService.UserActivityChanged += OnUserActivityChanged;
            }

            // Pushes the current menus immediately instead of waiting for a service to report a
            // change.
            LiveModuleOnMenuItemsUpdated(this, EventArgs.Empty);

            UpdateSpeaker();
            UpdateAutotracking();
        }

        /// <summary>
        /// Reverses OnLoaded. Removing the activity handler is harmless even if it was never added,
        /// because removing a delegate that is not present leaves the event unchanged.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            isLoaded = false;
            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;

            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.Camera.PropertyChanged -= CameraOnPropertyChanged;
                CameraViewFrame.Camera.UserPrivileges.PropertyChanged -= UserPrivilegesOnPropertyChanged;
            }

            onScreenControlMenuItemService.MenuItemsUpdated -= LiveModuleOnMenuItemsUpdated;
            onScreenControlMenuItemService.ResponseRetrieved -= LiveModuleOnResponseRetrieved;
            // Pairs with SetLiveModule in OnLoaded, detaching the camera from the on-screen
            // control service.
            onScreenControlMenuItemService.UnsetDevice();
            onScreenControlMenuItemService.UnsubscribeToOnScreenControlsCacheEvent();

            liveModuleMenuItemService.MenuItemsUpdated -= LiveModuleOnMenuItemsUpdated;
            liveModuleMenuItemService.UnsetOwner();
            RenderingClientSettings.PropertyChanged -= OnRenderingClientSettingsPropertyChanged;
            UserInteractionService.UserActivityChanged -= OnUserActivityChanged;
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            exclusivelyListeningNotificationService.Unregister(CameraViewButtonControlViewModel);
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            ManualRecorderButtonViewModel.ReevaluateVisibility();
        }

        /// <summary>
        /// Instant replay is marked handled even without the permission, so the hotkey is consumed
        /// either way. Hotkey names other than these two are left unhandled for other listeners.
        /// </summary>
        public override void OnHotkeyTriggered(HotkeyEventArgs e)
        {
            switch (e.Name)
            {
                case HotkeyName.ToggleInstantReplayMode:
                    if (permissionsCacheService.TotalPermissions.CanAccessRecordedVideo)
                    {
                        RequestChangeToModule<InstantReplay.InstantReplayCameraViewModule>();
                    }

                    e.SetHandled();
                    break;

                case HotkeyName.ToggleManualRecording:
                    ManualRecorderButtonViewModel?.RecordingCommand?.Execute(null);
                    e.SetHandled();
                    break;
            }
        }

        /// <summary>
        /// Menu updates are dropped while disabled, so enabling rebuilds the menus and refreshes
        /// the speaker and autotracking state.
        /// </summary>
        public override void OnIsEnabled()
        {
            base.OnIsEnabled();
            LiveModuleOnMenuItemsUpdated(this, EventArgs.Empty);
            UpdateSpeaker();
            UpdateAutotracking();
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();
            // Requests an empty menu; RequestUpdateMenuItem raises it only if IsEnabled still
            // reads true after base.OnIsDisabled.
            RequestUpdateMenuItem(new List<MenuItemViewModel>());
        }

        public override void SetIsSelected(bool isSelected)
        {
            // Routed through the property so that the autotracking and EnablePtzMovement side
            // effects run.
            IsSelected = isSelected;
        }

        public override void OnStreamOpened()
        {
            base.OnStreamOpened();
            // Both streaming flags are set through the UI dispatcher rather than on the calling
            // thread.
            dispatcherService.DispatchOnUIThread(() => CameraViewButtonControlViewModel.IsCameraStreaming = true);
            dispatcherService.DispatchOnUIThread(() => PtzAutotrackingControlViewModel.IsCameraStreaming = true);
        }

        private void UpdateSpeaker()
        {
            CameraViewButtonControlViewModel.UpdateSpeaker();
        }

        private void UpdateAutotracking()
        {
            PtzAutotrackingControlViewModel.UpdatePtzAutotracking();
        }

        /// <summary>
        /// Only the selection-before-PTZ setting matters here, because EnablePtzMovement is derived
        /// from it.
        /// </summary>
        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ILiveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement))
            {
                return;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }

        /// <summary>
        /// A change in PTZ access re-evaluates autotracking, and a change in audio-out access
        /// re-evaluates the speaker; all other privilege changes are ignored.
        /// </summary>
        private void UserPrivilegesOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Client.Configuration.Server.UserPermission.Data.TotalUserCameraPrivileges.HasPtzAccess):
                    UpdateAutotracking();
                    break;

                case nameof(Client.Configuration.Server.UserPermission.Data.TotalUserCameraPrivileges.HasAudioOutAccess):
                    UpdateSpeaker();
                    break;
            }
        }

        /// <summary>
        /// Capability, placeholder and autotracking-flag changes affect autotracking; speaker id
        /// and support changes affect the speaker button.
        /// </summary>
        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CameraModel.Capabilities):
                case nameof(CameraModel.IsPlaceholder):
                case nameof(CameraModel.IsAutotrackingEnabled):
                    UpdateAutotracking();
                    break;

                case nameof(CameraModel.SpeakerDeviceId):
                case nameof(CameraModel.SpeakerSupport):
                    UpdateSpeaker();
                    break;
            }
        }

        /// <summary>
        /// Each on-screen control response is appended to the window view model.
        /// </summary>
        private void LiveModuleOnResponseRetrieved(object sender, OnScreenControlResponseEventArgs e)
        {
            OnScreenControlWindowViewModel.AddResponse(e.Response);
        }

        private void RequestUpdateMenuItem(IReadOnlyList<MenuItemViewModel> items)
        {
            if (IsEnabled)
            {
                MenuItemsUpdated?.Invoke(this, new EventArgs<IReadOnlyList<MenuItemViewModel>>(items));
            }
        }

        /// <summary>
        /// Live-module items come first, then on-screen control items. For example, 3 and 2 items
        /// give a 5-item list; the window's Features get the 2 and HasFeatures becomes true. With 0
        /// on-screen items, Features is emptied and HasFeatures becomes false.
        /// </summary>
        private void LiveModuleOnMenuItemsUpdated(object sender, EventArgs e)
        {
            if (!IsEnabled || !isLoaded)
            {
                return;
            }

            var liveModuleMenuItems = liveModuleMenuItemService.GetMenuItems();
            var onScreenControlsMenuItems = onScreenControlMenuItemService.GetMenuItems();
            var allMenuItems = new List<MenuItemViewModel>();
            allMenuItems.AddRange(liveModuleMenuItems);
            allMenuItems.AddRange(onScreenControlsMenuItems);

            // make sure onScreenControlsCollection is updated first
            lock (onScreenControlsLock)
            {
                OnScreenControlWindowViewModel.Features.Clear();
                OnScreenControlWindowViewModel.Features.AddRange(onScreenControlsMenuItems);
                OnScreenControlWindowViewModel.HasFeatures = onScreenControlsMenuItems.Any();
            }

            RequestUpdateMenuItem(allMenuItems);
        }

        /// <summary>
        /// The handler is always removed before it may be re-added, so switching modes repeatedly
        /// never attaches it twice.
        /// </summary>
        private void OnRenderingClientSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IRenderingClientSettings.DataSaveMode))
            {
                return;
            }

            UserInteractionService.UserActivityChanged -= OnUserActivityChanged;
            if (RenderingClientSettings.DataSaveMode != DataSaveMode.Disabled)
            {
                UserInteractionService.UserActivityChanged += OnUserActivityChanged;
            }
        }

        /// <summary>
        /// Activity changes are ignored until a stream controller exists, because notifications are
        /// keyed by its surface id.
        /// </summary>
        private void OnUserActivityChanged(object sender, EventArgs<bool> e)
        {
            if (StreamController == null)
            {
                return;
            }

            UpdateDataSaveMode(e.Data);
        }

        /// <summary>
        /// An inactive user triggers a notification with true unless the mode is Disabled, or the
        /// mode is RemoteAccessOnly and the server is not a remote-access-v2 server. A server
        /// lookup that returns null also counts as not v2, because null != true. An active user
        /// always triggers a notification with false, whatever the mode.
        /// </summary>
        private void UpdateDataSaveMode(bool isUserActive)
        {
            if (!isUserActive)
            {
                if (RenderingClientSettings.DataSaveMode == DataSaveMode.Disabled
                    || (RenderingClientSettings.DataSaveMode == DataSaveMode.RemoteAccessOnly
                    && serverInformationService.TryGetServerInformation(CameraViewFrame.CameraServerId)?.IsRemoteAccessV2Server != true))
                {
                    return;
                }

                dataSaveModeNotificationService.Notify(StreamController?.SurfaceId, true);
            }
            else
            {
                dataSaveModeNotificationService.Notify(StreamController?.SurfaceId, false);
            }
        }
    }
}
