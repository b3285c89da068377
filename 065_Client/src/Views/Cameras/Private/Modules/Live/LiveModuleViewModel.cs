/*
 * Drives a live-stream tile for one camera frame. It points the speaker, manual-button and
 * recorder sub-view-models at the frame's camera. It also turns changes in quality,
 * initialization, play state, navigation, enablement, network status and placeholder state into
 * stream start or close requests. OnLoaded subscribes to settings, camera, privilege and service
 * events, and OnUnloaded removes the same handlers, so the two must be paired. Mute state is
 * mirrored both ways between frame and speaker control under one guard flag, and menu items from
 * two services are merged into one list.
 */
using System;
using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.Speaker;
using Client.Common.UI.Customization;
using Client.LiveView.OnScreenControl;
using Client.LiveView.OnScreenControl.UI;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Tabs.Monitor;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using ILiveViewUserSettings = Client.Views.Settings.ILiveViewUserSettings;

namespace Client.Views.Cameras.Private.Modules.Live
{
    internal class LiveModuleViewModel : ModuleViewModelBase, ILiveModuleViewModel
    {
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly ILiveModuleMenuItemService liveModuleMenuItemService;
        private readonly IOnScreenControlService onScreenControlService;
        private readonly IWorkspacePermissionsCache permissionsCache;
        /// <summary>
        /// Re-entrancy guard shared by the two mute handlers. While one handler copies IsMuted
        /// across, the change it raises on the other object is ignored, so the value does not
        /// bounce back and forth.
        /// </summary>
        private bool ignore;
        /// <summary>
        /// True only between OnLoaded and OnUnloaded. OnMenuItemsUpdated returns early while it is
        /// false.
        /// </summary>
        private bool isLoaded;

        public LiveModuleViewModel(
            IRenderingClientSettings renderingClientSettings,
            ICustomizationClientSettings customizationClientSettings,
            IManualButtonsContainerViewModel manualButtonsContainerViewModel,
            ISpeakerControlViewModel speakerControlViewModel,
            ILiveViewUserSettings liveViewUserSettings,
            IManualRecorderButtonViewModel manualRecorderButtonViewModel,
            ILiveModuleMenuItemService liveModuleMenuItemService,
            IOnScreenControlService onScreenControlService,
            IWorkspacePermissionsCache permissionsCache ) : base(customizationClientSettings)
        {
            ManualButtonsContainerViewModel = manualButtonsContainerViewModel;
            SpeakerControlViewModel = speakerControlViewModel;
            this.renderingClientSettings = renderingClientSettings;
            this.liveViewUserSettings = liveViewUserSettings;
            this.liveModuleMenuItemService = liveModuleMenuItemService;
            this.onScreenControlService = onScreenControlService;
            this.permissionsCache = permissionsCache;

            // Shown by default. The CameraViewFrame setter hides it when there is no camera, and
            // UpdateSpeaker recomputes it from the speaker device and privileges.
            SpeakerControlViewModel.IsSpeakerControlVisible = true;

            ManualRecorderButtonViewModel = manualRecorderButtonViewModel;
            OnScreenControlWindowViewModel = new OnScreenControlWindowViewModel();
            OnScreenControlOverlayViewModel = new OnScreenControlOverlayViewModel();

            InstantReplayCommand = new RelayCommand(() => RequestChangeToModule<IInstantReplayModuleViewModel>());
        }

        public ICommand InstantReplayCommand { get; }

        public IManualButtonsContainerViewModel ManualButtonsContainerViewModel
        {
            get
            {
                return Get<IManualButtonsContainerViewModel>();
            }

            set
            {
                Set(value);
            }
        }

        public ISpeakerControlViewModel SpeakerControlViewModel
        {
            get
            {
                return Get<ISpeakerControlViewModel>();
            }

            set
            {
                Set(value);
            }
        }

        public IManualRecorderButtonViewModel ManualRecorderButtonViewModel
        {
            get
            {
                return Get<IManualRecorderButtonViewModel>();
            }

            set
            {
                Set(value);
            }
        }
        public OnScreenControlWindowViewModel OnScreenControlWindowViewModel
        {
            get
            {
                return Get<OnScreenControlWindowViewModel>();
            }

            set
            {
                Set(value);
            }
        }

        public OnScreenControlOverlayViewModel OnScreenControlOverlayViewModel
        {
            get
            {
                return Get<OnScreenControlOverlayViewModel>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// A forced level overrides QualityLevel. A new forced value restarts the stream at that
        /// value, and Unknown restarts it at the ordinary QualityLevel. Example: High to Unknown
        /// with QualityLevel Low restarts at Low. Assigning the current value does nothing.
        /// </summary>
        public override QualityLevel ForcedQualityLevel
        {
            get
            {
                return Get<QualityLevel>();
            }

            set
            {
                if (value != ForcedQualityLevel)
                {
                    Set(value);
                    RequestStartStream(true, value == QualityLevel.Unknown ? QualityLevel : value);
                }
            }
        }

        public override QualityLevel QualityLevel
        {
            get
            {
                return Get<QualityLevel>();
            }

            set
            {
                if (value != QualityLevel)
                {
                    Set(value);

                    // An ordinary change restarts the stream only when the new level is known and
                    // nothing is forced. With ForcedQualityLevel High, setting QualityLevel to Low
                    // stores Low but keeps the stream at High.
                    if (QualityLevel != QualityLevel.Unknown && ForcedQualityLevel == QualityLevel.Unknown)
                    {
                        RequestStartStream(true, QualityLevel);
                    }
                }
            }
        }

        public override bool IsInitialized
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
                // No equality check guards this setter, so every assignment, true or false, issues
                // a start request with the quality from GetQuality.
                RequestStartStream(false, GetQuality());
            }
        }

        public override ViewFramePlayState PlayState
        {
            get
            {
                return Get<ViewFramePlayState>();
            }

            set
            {
                Set(value);
                // Only the Play state requests a start; any other state is just stored.
                if (PlayState == ViewFramePlayState.Play)
                {
                    RequestStartStream(false, GetQuality());
                }
            }
        }

        public override CameraViewFrame CameraViewFrame
        {
            get
            {
                return Get<CameraViewFrame>();
            }
            set
            {
                Set(value);
                // With a camera, the speaker control gets the camera id, door-station flag and
                // frame id, and the manual buttons and recorder are pointed at the same camera.
                if (CameraViewFrame?.Camera != null)
                {
                    SpeakerControlViewModel.CameraId = new WindowsClientApi.Common.IdDto((Guid)CameraViewFrame.Camera.ServerId, CameraViewFrame.Camera.Id.Value);
                    SpeakerControlViewModel.IsDoorStation = CameraViewFrame.Camera.IsDoorStation;
                    SpeakerControlViewModel.ViewFrameId = CameraViewFrame.Id;
                    UpdateSpeaker();
                    ManualButtonsContainerViewModel.CameraId = new CameraId(CameraViewFrame.CameraId.Value, CameraViewFrame.CameraServerId);
                    ManualRecorderButtonViewModel.Camera = CameraViewFrame.Camera;
                }
                else
                {
                    // Without a camera the speaker control is cleared and hidden.
                    SpeakerControlViewModel.CameraId = null;
                    SpeakerControlViewModel.IsDoorStation = false;
                    SpeakerControlViewModel.ViewFrameId = null;
                    SpeakerControlViewModel.SpeakerDeviceId = null;
                    SpeakerControlViewModel.IsSpeakerControlVisible = false;
                }
            }
        }

        public override bool IsSelected
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
                // When selection must come before PTZ movement, the EnablePtzMovement notification
                // after selecting is posted from a thread-pool task 400 ms later. Bindings
                // therefore see PTZ enabled only after that delay. Deselecting, or any change
                // while the setting is off, notifies at once.
                if (value && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
                {
                    Task.Run(async() =>
                    {
                        await Task.Delay(400);
                        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                    }).FailOnFaulted();
                }
                else
                {
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                }
            }
        }

        public bool EnablePtzMovement
        {
            get
            {
                // Setting off gives true. Setting on and selected gives true. Setting on and not
                // selected gives false.
                return (liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected) || !liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement;
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Must be set before the OnMenuItemsUpdated call below, which returns early while
            // isLoaded is false.
            isLoaded = true;
            SpeakerControlViewModel.PropertyChanged += SpeakerControlViewModelOnPropertyChanged;
            liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;

            // Camera-level handlers are attached only if a camera is present at load time, and
            // OnUnloaded detaches them under the same check.
            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.PropertyChanged += CameraViewFrameOnPropertyChanged;
                CameraViewFrame.Camera.Device.NetworkStatusUpdated += OnNetworkStatusUpdated;
                CameraViewFrame.Camera.PropertyChanged += CameraOnPropertyChanged;
                CameraViewFrame.Camera.UserPrivileges.PropertyChanged += UserPrivilegesOnPropertyChanged;
                // Pushes the frame's current mute state into the speaker control once, because no
                // IsMuted change has been raised since the handler was attached.
                CameraViewFrameOnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(CameraViewFrame.IsMuted)));
            }

            // Both services receive this module before their MenuItemsUpdated handlers are
            // attached, and the direct call builds the first menu.
            onScreenControlService.SetLiveModule(this);
            onScreenControlService.MenuItemsUpdated += OnMenuItemsUpdated;
            onScreenControlService.ResponseRetrieved += OnResponseRetrieved;
            liveModuleMenuItemService.SetOwner(this);
            liveModuleMenuItemService.MenuItemsUpdated += OnMenuItemsUpdated;
            OnMenuItemsUpdated(this, EventArgs.Empty);

            UpdateSpeaker();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            isLoaded = false;
            SpeakerControlViewModel.PropertyChanged -= SpeakerControlViewModelOnPropertyChanged;
            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;
            renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;

            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.PropertyChanged -= CameraViewFrameOnPropertyChanged;
                CameraViewFrame.Camera.Device.NetworkStatusUpdated -= OnNetworkStatusUpdated;
                CameraViewFrame.Camera.PropertyChanged -= CameraOnPropertyChanged;
                CameraViewFrame.Camera.UserPrivileges.PropertyChanged -= UserPrivilegesOnPropertyChanged;
            }
            
            onScreenControlService.MenuItemsUpdated -= OnMenuItemsUpdated;
            onScreenControlService.ResponseRetrieved -= OnResponseRetrieved;
			onScreenControlService.UnsetDevice();
			liveModuleMenuItemService.MenuItemsUpdated -= OnMenuItemsUpdated;
            liveModuleMenuItemService.UnsetOwner();
        }
        
        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();

            // With streams kept open on inactive tabs, leaving the tab keeps the stream.
            // RenderingClientSettingsOnPropertyChanged closes it if that setting is turned off
            // while the tab is away.
            if (renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs)
            {
                return;
            }

            RequestCloseStream();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            // A stream kept open while away is reused only if its graph is Running. A null
            // controller or a Paused or stopped graph gets a start request.
            if (StreamController == null || StreamController.GraphState != FilterGraphState.Running)
            {
                RequestStartStream(false, GetQuality());
            }
        }

        public override void OnHotkeyTriggered(HotkeyEventArgs e)
        {
            switch (e.Name)
            {
                case HotkeyName.ToggleInstantReplayMode:
                    // The hotkey is marked handled even without recorded-video permission, so it
                    // is consumed without switching modules.
                    if (permissionsCache.TotalPermissions.CanAccessRecordedVideo)
                    {
                        RequestChangeToModule<IInstantReplayModuleViewModel>();
                    }

                    e.SetHandled();
                    break;
                default:
                    break;
            }
        }

        public override void OnIsEnabled()
        {
            base.OnIsEnabled();
            RequestStartStream(false, GetQuality());
            OnMenuItemsUpdated(this, EventArgs.Empty);
            UpdateSpeaker();
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();
            RequestCloseStream();
            // An empty list clears the menu while disabled; OnIsEnabled rebuilds it through
            // OnMenuItemsUpdated.
            RequestUpdateMenuItem(new List<MenuItemViewModel>());
        }

        public override void SetIsSelected(bool isSelected)
        {
            IsSelected = isSelected;
        }

        public override void OnStreamOpened()
        {
            base.OnStreamOpened();
            SpeakerControlViewModel.IsCameraStreaming = true;
        }

        private void UpdateSpeaker()
        {
            SpeakerControlViewModel.SpeakerDeviceId = CameraViewFrame?.Camera?.SpeakerDeviceId;
            // The == true comparison treats a missing camera or privilege object as no access, so
            // the control stays hidden.
            SpeakerControlViewModel.IsSpeakerControlVisible = CameraViewFrame?.Camera?.SpeakerDeviceId != null && CameraViewFrame?.Camera?.UserPrivileges?.HasAudioInAccess == true;
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement):
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                    break;
                default:
                    break;
            }
        }

        private void UserPrivilegesOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IUserPrivileges.HasAudioOutAccess):
                    UpdateSpeaker();
                    break;
                default:
                    break;
            }
        }

        private void CameraOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A placeholder change closes and then reopens the stream, so the stream follows
                // the camera's new state.
                case nameof(ICamera.IsPlaceholder):
                    RequestCloseStream();
                    RequestStartStream(false, GetQuality());
                    break;
                case nameof(ICamera.SpeakerDeviceId):
                    UpdateSpeaker();
                    break;
                default:
                    break;
            }
        }

        private void OnResponseRetrieved(object sender, OnScreenControlResponseEventArgs e)
        {
            OnScreenControlOverlayViewModel.AddResponse(e.Response);
        }

        private void CameraViewFrameOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CameraViewFrame.IsMuted):
                    // Set while SpeakerControlViewModelOnPropertyChanged writes IsMuted, so the
                    // echo of that write is dropped here. The finally block clears the flag even
                    // if the setter throws.
                    if (ignore)
                    {
                        break;
                    }

                    try
                    {
                        ignore = true;
                        SpeakerControlViewModel.IsAudioMuted = CameraViewFrame.IsMuted;
                    }
                    finally
                    {
                        ignore = false;
                    }

                    break;
                default:
                    break;
            }
        }

        private void SpeakerControlViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISpeakerControlViewModel.IsAudioMuted):
                    // Mirrors CameraViewFrameOnPropertyChanged. Writing CameraViewFrame.IsMuted
                    // raises IsMuted on the frame, and the shared flag suppresses that echo. This
                    // path needs CameraViewFrame to be non-null.
                    if (ignore)
                    {
                        break;
                    }

                    try
                    {
                        ignore = true;
                        CameraViewFrame.IsMuted = SpeakerControlViewModel.IsAudioMuted;
                    }
                    finally
                    {
                        ignore = false;
                    }

                    break;
                default:
                    break;
            }
        }

        private void OnMenuItemsUpdated(object sender, EventArgs e)
        {
            // Skipped while disabled or unloaded. OnIsEnabled and OnLoaded call this again, so the
            // menu is rebuilt once both hold.
            if (!IsEnabled || !isLoaded)
            {
                return;
            }

            IList<MenuItemViewModel> moduleMenuItems = this.liveModuleMenuItemService.GetMenuItems();
            IList<MenuItemViewModel> onScreenMenuItems = this.onScreenControlService.GetMenuItems();

            // The module menu lists module items first, then on-screen items. The overlay shows
            // only the on-screen items, and HasFeatures is false when that list is empty.
            List<MenuItemViewModel> allItems = new List<MenuItemViewModel>();
            allItems.AddRange(moduleMenuItems);
            allItems.AddRange(onScreenMenuItems);

            OnScreenControlOverlayViewModel.Features.Clear();
            OnScreenControlOverlayViewModel.Features.AddRange(onScreenMenuItems);
            OnScreenControlOverlayViewModel.HasFeatures = onScreenMenuItems.Any();

            this.RequestUpdateMenuItem(allItems);
        }

        private void OnNetworkStatusUpdated(object sender, EventArgs e)
        {
            // Starts only when enabled, the device is Online and the graph is neither Running nor
            // Paused. With a null StreamController both ?. comparisons are true, so an Online
            // device with no controller also gets a start request.
            if (IsEnabled && CameraViewFrame.Camera.Device.NetworkStatus == NetworkStatus.Online && StreamController?.GraphState != FilterGraphState.Running && StreamController?.GraphState != FilterGraphState.Paused)
            {
                RequestStartStream(false, GetQuality());
            }
        }

        private void RenderingClientSettingsOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Closes the stream only when keep-open is switched off while this tab is not
            // navigated to, matching what OnNavigatedFrom does. Switching it on, or any other
            // property change, does nothing.
            if (e.PropertyName == nameof(renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs) && !renderingClientSettings.IsKeepingStreamsOpenOnInactiveTabs && !IsNavigatedTo)
            {
                RequestCloseStream();
            }
        }
    }
}
