/*
 * Drives one live camera tile. It points the speaker control, manual buttons and recorder button
 * at the current CameraViewFrame, and keeps the mute state in step between the frame and the
 * speaker control in both directions. It merges menu items from two services into one list,
 * publishes that list through MenuItemsUpdated and mirrors the on-screen controls in the overlay.
 * It also raises EnablePtzMovement notifications as selection changes. Subscriptions are made in
 * OnLoaded and removed in OnUnloaded against whatever CameraViewFrame is current at each call, so
 * the frame is expected to be set before loading and stay the same until unloading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.UI;
using Client.Common.AuditLogging;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.Speaker;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Views.Data;
using Client.Views.OnScreenControl;
using Client.Views.OnScreenControl.UI;
using Client.Views.Settings;

using WindowsClientApi.Common;

namespace Client.Views.Cameras.Private.Modules.Live
{
    internal class LiveCameraViewModule : LiveModuleBase, ILiveCameraViewModule
    {
        public event EventHandler<Telvonex.Core.Threading.EventArgs<bool>> SelectionRequested;
        /// <summary>
        /// Raised only through RequestUpdateMenuItem, which suppresses it whenever IsEnabled is
        /// false.
        /// </summary>
        public event EventHandler<Telvonex.Core.Threading.EventArgs<IReadOnlyList<Client.Common.UI.MenuItemViewModel>>> MenuItemsUpdated;

        /// <summary>
        /// Asks the base class, through RequestChangeToModule, to switch this tile to the
        /// IInstantReplayCameraViewModule.
        /// </summary>
        public ICommand InstantReplayCommand { get; }

        private readonly IDispatcherService dispatcherService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly ILiveModuleMenuItemService liveModuleMenuItemService;
        private readonly IOnScreenControlMenuItemService onScreenControlMenuItemService;
        private readonly IUserPermissionsCacheService permissionsCacheService;
        /// <summary>
        /// Re-entrancy guard for mute syncing. It is set while one side copies IsMuted into the
        /// other, so the PropertyChanged raised by the receiving side does not bounce the value
        /// back.
        /// </summary>
        private bool ignore;
        /// <summary>
        /// Gates menu building so it runs only between OnLoaded and OnUnloaded.
        /// </summary>
        private bool isLoaded;
        private readonly object onScreenControlsLock = new object();

        public LiveCameraViewModule(IDispatcherService dispatcherService,
            IRenderingClientSettings renderingClientSettings,
            IManualButtonsContainerViewModel manualButtonsContainerViewModel,
            ISpeakerControlViewModel speakerControlViewModel,
            ILiveViewUserSettings liveViewUserSettings,
            IManualRecorderButtonViewModel manualRecorderButtonViewModel,
            ILiveModuleMenuItemService liveModuleMenuItemService,
            IOnScreenControlMenuItemService onScreenControlMenuItemService,
            ILiveViewAuditLog liveViewAuditLog,
            IUserPermissionsCacheService permissionsCacheService) : base(renderingClientSettings, liveViewAuditLog)
        {
            ManualButtonsContainerViewModel = manualButtonsContainerViewModel;
            SpeakerControlViewModel = speakerControlViewModel;
            this.dispatcherService = dispatcherService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.liveModuleMenuItemService = liveModuleMenuItemService;
            this.onScreenControlMenuItemService = onScreenControlMenuItemService;
            this.permissionsCacheService = permissionsCacheService;

            // This is a starting value. UpdateSpeaker later recalculates visibility from the
            // camera's speaker device and audio-out privilege.
            SpeakerControlViewModel.IsSpeakerControlVisible = true;
            ManualRecorderButtonViewModel = manualRecorderButtonViewModel;
            OnScreenControlWindowViewModel = new OnScreenControlWindowViewModel();
            OnScreenControlOverlayViewModel = new OnScreenControlOverlayViewModel();
            InstantReplayCommand = new RelayCommand(RequestChangeToModule<IInstantReplayCameraViewModule>);
        }

        public IManualButtonsContainerViewModel ManualButtonsContainerViewModel { get => Get<IManualButtonsContainerViewModel>(); set => Set(value); }

        public ISpeakerControlViewModel SpeakerControlViewModel { get => Get<ISpeakerControlViewModel>(); set => Set(value); }

        public IManualRecorderButtonViewModel ManualRecorderButtonViewModel { get => Get<IManualRecorderButtonViewModel>(); set => Set(value); }

        public OnScreenControlWindowViewModel OnScreenControlWindowViewModel { get => Get<OnScreenControlWindowViewModel>(); set => Set(value); }

        public OnScreenControlOverlayViewModel OnScreenControlOverlayViewModel { get => Get<OnScreenControlOverlayViewModel>(); set => Set(value); }

        public override CameraViewFrame CameraViewFrame
        {
            get => Get<CameraViewFrame>();
            set
            {
                Set(value);

                if (value?.Camera != null)
                {
                    SpeakerControlViewModel.CameraId = new IdDto((Guid)value.Camera.ServerId, value.Camera.Id.Value);
                    SpeakerControlViewModel.IsDoorStation = value.Camera.IsDoorStation;
                    SpeakerControlViewModel.ViewFrameId = value.Id;
                    // Runs after the id fields are assigned, so visibility and the device id
                    // reflect the new camera.
                    UpdateSpeaker();

                    ManualButtonsContainerViewModel.CameraId = new CameraId(value.CameraId.Value, value.CameraServerId);
                    ManualRecorderButtonViewModel.Camera = value.Camera;
                }
                else
                {
                    // With no frame or no camera, every speaker field is cleared and the control
                    // is hidden.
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
            get => Get<bool>();
            // When selection is required before PTZ movement and the tile becomes selected, the
            // EnablePtzMovement notification is sent from a background task 400 ms later.
            // Deselection, or a disabled setting, notifies at once.
            set
            {
                Set(value);
                if (value && liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(400);
                        this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                    }).FailOnFaulted();
                }
                else
                {
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
                }
            }
        }

        /// <summary>
        /// With the setting off this is always true. With it on, it equals IsSelected. For example,
        /// setting on and IsSelected false gives false.
        /// </summary>
        public bool EnablePtzMovement => (liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement && IsSelected) || !liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement;

        public Func<bool> IsInContainer { get; set; }

        /// <summary>
        /// isLoaded must be true before the direct menu rebuild at the end of this method, or that
        /// rebuild would return early.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            isLoaded = true;

            SpeakerControlViewModel.PropertyChanged += SpeakerControlViewModelOnPropertyChanged;
            liveViewUserSettings.PropertyChanged += LiveViewUserSettingsOnPropertyChanged;

            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.PropertyChanged += CameraViewFrameOnPropertyChanged;
                CameraViewFrame.Camera.PropertyChanged += CameraOnPropertyChanged;
                CameraViewFrame.Camera.UserPrivileges.PropertyChanged += UserPrivilegesOnPropertyChanged;
                // Calls the handler directly so the frame's current IsMuted is copied into the
                // speaker control at load, before any change event arrives.
                CameraViewFrameOnPropertyChanged(this, new PropertyChangedEventArgs(nameof(CameraViewFrame.IsMuted)));
                // The on-screen control service is set up only for a camera present at load time.
                onScreenControlMenuItemService.SetLiveModule(this, this, CameraViewFrame.Camera);
            }

            onScreenControlMenuItemService.MenuItemsUpdated += LiveModuleOnMenuItemsUpdated;
            onScreenControlMenuItemService.ResponseRetrieved += LiveModuleOnResponseRetrieved;
            liveModuleMenuItemService.SetOwner(this);
            liveModuleMenuItemService.MenuItemsUpdated += LiveModuleOnMenuItemsUpdated;
            // Builds the menu once now, rather than waiting for either service to raise
            // MenuItemsUpdated.
            LiveModuleOnMenuItemsUpdated(this, EventArgs.Empty);
            UpdateSpeaker();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Cleared first, so a MenuItemsUpdated raised during teardown returns without
            // rebuilding.
            isLoaded = false;

            SpeakerControlViewModel.PropertyChanged -= SpeakerControlViewModelOnPropertyChanged;
            liveViewUserSettings.PropertyChanged -= LiveViewUserSettingsOnPropertyChanged;

            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.PropertyChanged -= CameraViewFrameOnPropertyChanged;
                CameraViewFrame.Camera.PropertyChanged -= CameraOnPropertyChanged;
                CameraViewFrame.Camera.UserPrivileges.PropertyChanged -= UserPrivilegesOnPropertyChanged;
            }

            onScreenControlMenuItemService.MenuItemsUpdated -= LiveModuleOnMenuItemsUpdated;
            onScreenControlMenuItemService.ResponseRetrieved -= LiveModuleOnResponseRetrieved;
            // Called whether or not a camera was present, unlike SetLiveModule in OnLoaded.
            onScreenControlMenuItemService.UnsetDevice();

            liveModuleMenuItemService.MenuItemsUpdated -= LiveModuleOnMenuItemsUpdated;
            liveModuleMenuItemService.UnsetOwner();
        }

        public override void OnHotkeyTriggered(HotkeyEventArgs e)
        {
            // Only the two names below are marked handled. Any other hotkey is left for other
            // handlers.
            switch (e.Name)
            {
                case HotkeyName.ToggleInstantReplayMode:
                    if (permissionsCacheService.TotalPermissions.CanAccessRecordedVideo)
                    {
                        RequestChangeToModule<IInstantReplayCameraViewModule>();
                    }

                    // The key is marked handled even when recorded-video permission is missing, so
                    // it is consumed either way.
                    e.SetHandled();
                    break;

                case HotkeyName.ToggleManualRecording:
                    // Null-conditional calls make this a no-op when the recorder view model or its
                    // command is null, and the key is still marked handled.
                    ManualRecorderButtonViewModel?.RecordingCommand?.Execute(null);
                    e.SetHandled();
                    break;
            }
        }

        public override void OnIsEnabled()
        {
            base.OnIsEnabled();
            // While disabled, menu rebuilding returned early, so the menu and speaker state are
            // refreshed on re-enable.
            LiveModuleOnMenuItemsUpdated(this, EventArgs.Empty);
            UpdateSpeaker();
        }

        public override void OnIsDisabled()
        {
            base.OnIsDisabled();
            RequestUpdateMenuItem(new List<Client.Common.UI.MenuItemViewModel>());
        }

        public override void SetIsSelected(bool isSelected)
        {
            // Goes through the IsSelected setter so the EnablePtzMovement notification logic runs.
            IsSelected = isSelected;
        }

        public override void OnStreamOpened()
        {
            base.OnStreamOpened();

            // The flag is set on the UI thread through the dispatcher service rather than on the
            // calling thread.
            dispatcherService.DispatchOnUIThread(() => SpeakerControlViewModel.IsCameraStreaming = true);
        }

        private void UpdateSpeaker()
        {
            SpeakerControlViewModel.SpeakerDeviceId = CameraViewFrame?.Camera?.SpeakerDeviceId;
            // Visible only when the camera has a speaker device and its privileges grant audio
            // out; a null anywhere in the chain gives false. For example, a speaker device with
            // HasAudioOutAccess false assigns the device id but hides the control.
            SpeakerControlViewModel.IsSpeakerControlVisible = CameraViewFrame?.Camera?.SpeakerDeviceId != null && CameraViewFrame?.Camera?.UserPrivileges?.HasAudioOutAccess == true;
            SpeakerControlViewModel.IsDoorStation = CameraViewFrame?.Camera?.IsDoorStation == true;
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this setting affects EnablePtzMovement, so other setting changes are ignored.
            if (e.PropertyName != nameof(liveViewUserSettings.EnableSelectionBeforeTriggerPtzMovement))
            {
                return;
            }

            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnablePtzMovement)));
        }

        private void UserPrivilegesOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields the simple name "HasAudioOutAccess", which is what the privileges
            // object reports.
            if (e.PropertyName != nameof(CameraViewFrame.Camera.UserPrivileges.HasAudioOutAccess))
            {
                return;
            }

            UpdateSpeaker();
        }

        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CameraViewFrame.Camera.SpeakerDeviceId))
            {
                UpdateSpeaker();
            }
        }

        private void LiveModuleOnResponseRetrieved(object sender, OnScreenControlResponseEventArgs e)
        {
            // AddResponse skips null responses.
            OnScreenControlOverlayViewModel.AddResponse(e.Response);
        }

        private void CameraViewFrameOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CameraViewFrame.IsMuted):
                    // Set when the speaker control is itself pushing its mute state into the
                    // frame, so that change is not copied back.
                    if (ignore)
                    {
                        return;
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
            }
        }

        /// <summary>
        /// Trace: the user mutes in the speaker control, this handler sets ignore and writes
        /// CameraViewFrame.IsMuted, the frame raises IsMuted, CameraViewFrameOnPropertyChanged sees
        /// ignore and returns, and then finally clears ignore.
        /// </summary>
        private void SpeakerControlViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SpeakerControlViewModel.IsAudioMuted) || ignore)
            {
                return;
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
        }

        private void RequestUpdateMenuItem(IReadOnlyList<Client.Common.UI.MenuItemViewModel> items)
        {
            if (!IsEnabled)
            {
                return;
            }

            MenuItemsUpdated?.Invoke(this, new Telvonex.Core.Threading.EventArgs<IReadOnlyList<Client.Common.UI.MenuItemViewModel>>(items));
        }

        /// <summary>
        /// Feature items come first, then on-screen controls, and the overlay receives only the
        /// on-screen controls. For example, 3 features and 2 controls publish 5 items, put 2 in the
        /// overlay and set HasFeatures to true.
        /// </summary>
        private void LiveModuleOnMenuItemsUpdated(object sender, EventArgs e)
        {
            if (!IsEnabled || !isLoaded)
            {
                return;
            }

            var features = liveModuleMenuItemService.GetMenuItems();
            var onScreenControls = onScreenControlMenuItemService.GetMenuItems();
            var total = new List<Client.Common.UI.MenuItemViewModel>();
            total.AddRange(features);
            total.AddRange(onScreenControls);

            // Lock since this view model might be accessed by other threads.
            lock (onScreenControlsLock)
            {
                OnScreenControlOverlayViewModel.Features.Clear();
                OnScreenControlOverlayViewModel.Features.AddRange(onScreenControls);
                OnScreenControlOverlayViewModel.HasFeatures = onScreenControls.Any();
            }

            RequestUpdateMenuItem(total);
        }
    }
}
