/*
 * View model for one camera tile in a layout. It forwards most of its view state to an
 * ICameraStreamViewModel and switches that stream between the live and playback modules. The
 * constructor registers the ordered camera view modules with the stream and starts on the live
 * module. OnLoaded subscribes to module, layout item, stream, user settings, joystick and license
 * events, and OnUnloaded removes the same handlers, so the two must be called in pairs. Quality,
 * overlay, fill mode and digital preset values come from user settings and the layout item and are
 * pushed down to the stream. Joystick input drives mechanical PTZ on the selected live camera, and
 * a continuous-move flag decides when losing selection or activity sends a PTZ stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using CA.Core.PluginDependencies;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.LicenseHandling;
using Client.Common.LicenseHandlingNew;
using Client.Common.Snapshots;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Customization;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.ViewSettings;
using Client.Properties;
using Client.Views.Cameras.Modules.Live;
using Client.Views.Cameras.Modules.Playback;
using Client.Views.Data;
using Client.Views.Settings;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;
using static CA.Core.Properties.ResourceStringExtensions;
using FillMode = Telvonex.MediaEngine.Streaming.Data.FillMode;

namespace Client.Views.Cameras
{
    // the play state ViewBase.PlayState has (Views/ViewFramePlayState.cs holds the same enum in Client.Views, which would
    // hide it here)
    using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;

    public class CameraViewModel : ViewBase
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ILicenseInformationService licenseInformationService;
        private readonly ILicenseSubscriptionService licenseSubscriptionService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly ISaveSnapshotService saveSnapshotService;
        private readonly IJoystickService joystickService;
        private readonly ICustomizationClientSettings customizationClientSettings;
        private readonly IPlugins<ICameraViewModule> modules;
        /// <summary>
        /// Set on every joystick event to whether a move or zoom is detected. The IsActive and
        /// IsSelected setters read it to decide whether to send a PTZ stop, and clear it after
        /// sending one.
        /// </summary>
        private bool isContinuousPtzOngoing;
        /// <summary>
        /// Both the clear-only path and the clear-and-refill path in OnMenuItemsUpdated take this
        /// lock, so two rebuilds do not interleave their Clear and AddRange calls.
        /// </summary>
        private readonly object menuItemsLock = new object();

        public CameraViewModel(
            IDispatcherService dispatcherService,
            ILicenseInformationService licenseInformationService,
            ILicenseSubscriptionService licenseSubscriptionService,
            ILiveViewUserSettings liveViewUserSettings,
            ISaveSnapshotService saveSnapshotService,
            IJoystickService joystickService,
            ICustomizationClientSettings customizationClientSettings,
            IPlugins<ICameraViewModule> modules,
            Func<CameraViewFrame, Guid, ICameraStreamViewModel> cameraStreamViewModelProvider,
            LayoutItem layoutItem,
            ViewBase parent,
            Guid tabId)
            : base(layoutItem, parent, tabId)
        {
            this.IsNavigationStop = true;
            // ViewFrame reads the LayoutItem set by the base constructor, so this call must come
            // after it; if the layout item's frame is not a CameraViewFrame, the provider receives
            // null.
            this.CameraStreamViewModel = cameraStreamViewModelProvider(this.ViewFrame, this.TabId);

            this.dispatcherService = dispatcherService;
            this.licenseInformationService = licenseInformationService;
            this.licenseSubscriptionService = licenseSubscriptionService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.saveSnapshotService = saveSnapshotService;
            this.joystickService = joystickService;
            this.customizationClientSettings = customizationClientSettings;
            this.modules = modules;
            foreach (var module in this.modules.Ordered)
            {
                // A delegate is passed rather than a value, so each module reads IsInContainer at
                // the moment it asks, even after the view is later moved into or out of a
                // container.
                module.IsInContainer = () => this.IsInContainer;
                this.CameraStreamViewModel.RegisterModule(module);
            }

            // The live module is the starting module; First throws if the plugin set contains no
            // LiveCameraViewModule.
            this.CameraStreamViewModel.ChangeModule(this.modules.Ordered.First(m => m is LiveCameraViewModule));

            // Initialize MenuItems
            this.OnMenuItemsUpdated(this, new EventArgs<IReadOnlyList<MenuItemViewModel>>(new List<MenuItemViewModel>()));
        }

        public ICameraStreamViewModel CameraStreamViewModel { get; }

        public CameraViewFrame ViewFrame => this.LayoutItem?.ViewFrame as CameraViewFrame;

        /// <summary>
        /// These overriding setters forward the value to the stream view model and then store it
        /// locally; the getter reads only the local copy.
        /// </summary>
        public override bool IsInteractionDisabled
        {
            get => this.Get<bool>();
            set
            {
                this.CameraStreamViewModel.IsInteractionDisabled = value;
                this.Set(value);
            }
        }

        public override Visibility Visibility
        {
            get => this.Get<Visibility>();
            set
            {
                this.CameraStreamViewModel.Visibility = value;
                this.Set(value);
            }
        }

        public override bool IsPlaybackMode
        {
            get => this.Get<bool>();
            set
            {
                // Returning early avoids asking the stream to switch modules again when the mode
                // has not changed; the stream's mode is set before its active module is switched.
                if (this.IsPlaybackMode == value)
                {
                    return;
                }

                this.CameraStreamViewModel.IsPlaybackMode = value;
                if (value)
                {
                    this.CameraStreamViewModel.ChangeModule<PlaybackCameraViewModule>();
                }
                else
                {
                    this.CameraStreamViewModel.ChangeModule<LiveCameraViewModule>();
                }

                this.Set(value);
            }
        }

        public override bool IsContextMenuOpen
        {
            get => this.Get<bool>();
            set
            {
                this.CameraStreamViewModel.IsContextMenuOpen = value;
                this.Set(value);
            }
        }

        public override bool IsExpanded
        {
            get => base.IsExpanded;
            set
            {
                base.IsExpanded = value;
                this.CameraStreamViewModel.IsExpanded = value;
            }
        }

        public override bool IsActive
        {
            get => this.Get<bool>();
            set
            {
                this.CameraStreamViewModel.IsActive = value;

                // The use case being addressed here is letting go of the joystick switching views. In such a case SendPtzStop setting
                // comes into play and stops the PTZ movement, which has been started with the joystick trigger.
                if (!value
                    && this.IsSelected
                    && this.customizationClientSettings.SendPtzStop
                    && isContinuousPtzOngoing
                    && !this.customizationClientSettings.JoystickBackgroundControl)
                {
                    this.joystickService.StopPtz(ViewFrame?.Camera);
                    isContinuousPtzOngoing = false;
                }

                this.Set(value);
            }
        }

        public override bool HideCameraNames
        {
            // Nothing is stored here; both reading and writing go straight to the stream view
            // model.
            get => this.CameraStreamViewModel.HideCameraNames;
            set => this.CameraStreamViewModel.HideCameraNames = value;
        }

        public override bool IsSelected
        {
            // The selection state lives in the stream view model; the setter also stores it
            // locally through Set.
            get => this.CameraStreamViewModel.IsSelected;
            set
            {
                this.CameraStreamViewModel.IsSelected = value;

                // The use case being addressed here is letting go of the joystick switching views. In such a case SendPtzStop setting
                // comes into play and stops the PTZ movement, which has been started with the joystick trigger.
                if (!value && this.customizationClientSettings.SendPtzStop && isContinuousPtzOngoing)
                {
                    this.joystickService.StopPtz(ViewFrame?.Camera);
                    isContinuousPtzOngoing = false;
                }

                this.Set(value);
            }
        }

        public Size VideoSurfaceSize => this.CameraStreamViewModel.VideoSurfaceSize;
        public override ViewFramePlayState PlayState
        {
            get => this.CameraStreamViewModel.PlayState;
            set => this.CameraStreamViewModel.PlayState = value;
        }

        public override DigitalPreset InitialDigitalPtzPreset
        {
            get => this.Get<DigitalPreset>();
            set
            {
                this.Set(value);
                // The stream receives the stored value read back through the getter.
                this.CameraStreamViewModel.DigitalPtzPreset = this.InitialDigitalPtzPreset;
            }
        }

        public override QualityLevel ForcedQualityLevel
        {
            get => this.Get<QualityLevel>();
            set
            {
                this.Set(value);
                // A forced level wins unless it is Automatic, in which case the dynamic level is
                // used. For example, Forced Automatic with Dynamic Low sends Low, and Forced High
                // sends High whatever Dynamic holds.
                this.CameraStreamViewModel.QualityLevel = this.ForcedQualityLevel != QualityLevel.Automatic
                    ? this.ForcedQualityLevel
                    : this.DynamicQualityLevel;
            }
        }

        public override bool ShowOverlays
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);
                this.CameraStreamViewModel.ShowOverlays = value;
            }
        }

        public QualityLevel DynamicQualityLevel
        {
            get => this.Get<QualityLevel>();
            set
            {
                // The dynamic level must be a concrete level, because it is sent to the stream
                // unchanged whenever the forced level is Automatic.
                Asserter.Requires(value != QualityLevel.Automatic);
                this.Set(value);
                this.CameraStreamViewModel.QualityLevel = this.ForcedQualityLevel != QualityLevel.Automatic
                    ? this.ForcedQualityLevel
                    : this.DynamicQualityLevel;
            }
        }

        public FillMode FillMode
        {
            get => this.CameraStreamViewModel.FillMode;
            set => this.CameraStreamViewModel.FillMode = value;
        }

        private bool IsLicensed
        {
            get
            {
                // A frame without a camera device counts as unlicensed, so OnLicenseStatusChanged
                // then asks the active module CanBeEnabled(false).
                if (this.ViewFrame?.Camera?.Device == null)
                {
                    return false;
                }

                // When DevelopmentFeatures.ACSP is set, the device is checked by API mode and
                // server; otherwise it is checked by MAC address and server.
                return DevelopmentFeatures.ACSP
                    ?
                     licenseInformationService.IsDeviceLicensed(ViewFrame.Camera.Device.ApiMode, ViewFrame.Camera.ServerId)
                    :
                    licenseSubscriptionService.IsDeviceLicensed(
                        ViewFrame.Camera.Device.MacAddress,
                        ViewFrame.Camera.ServerId);
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Views in the hotspot do not load the forced quality or overlay setting from user
            // settings.
            if (!this.IsInHotSpot)
            {
                var forcedQuality = this.liveViewUserSettings.GetForcedQuality(ViewFrame);
                // A per-frame user setting overrides the layout item, and Automatic means the user
                // has set none. For example, user Automatic with layout Medium gives Medium, while
                // user High gives High.
                this.ForcedQualityLevel = forcedQuality == QualityLevel.Automatic ? this.LayoutItem.ForcedQuality : forcedQuality;
                this.ShowOverlays = this.liveViewUserSettings.GetShowOverlaysSetting(ViewFrame);
            }

            if (this.LayoutItem?.Preset is DigitalPreset digitalPreset)
            {
                // A preset with the same name stored on the camera is preferred over the copy
                // saved in the layout; when there is no frame or camera, the layout's preset is
                // used.
                var presetOnCamera = this.ViewFrame?.Camera?.DigitalPtzPresets.FirstOrDefault(p => p?.Name == digitalPreset?.Name);
                this.InitialDigitalPtzPreset = presetOnCamera ?? digitalPreset;
            }

            // Every subscription below is removed in OnUnloaded; an OnLoaded call without a
            // matching OnUnloaded would attach each handler a second time.
            foreach (var module in this.modules.Ordered)
            {
                module.MenuItemsUpdated += OnMenuItemsUpdated;
                module.SelectionRequested += OnSelectionRequested;
            }

            this.FillMode = this.GetFillMode();

            this.LayoutItem.PropertyChanged += this.LayoutItemOnPropertyChanged;
            this.CameraStreamViewModel.HotkeyTriggered += this.OnHotkeyTriggered;
            this.CameraStreamViewModel.PropertyChanged += this.OnCameraStreamViewModelPropertyChanged;
            this.liveViewUserSettings.PropertyChanged += this.LiveViewUserSettingsOnPropertyChanged;
            this.joystickService.JoystickMoved += this.OnJoystickMoved;
            // The branch must match the one in IsLicensed, so that change events come from the
            // same service that answers the license check; OnUnloaded must take the same branch to
            // unsubscribe.
            if (DevelopmentFeatures.ACSP)
            {
                   licenseInformationService.LicenseInformationChanged +=
                    OnLicenseStatusChanged;
            }
            else
            {
                   licenseSubscriptionService.LicenseStatusChanged +=
                    OnLicenseStatusChanged;
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            foreach (var module in this.modules.Ordered)
            {
                module.MenuItemsUpdated -= OnMenuItemsUpdated;
                module.SelectionRequested -= OnSelectionRequested;
            }

            this.LayoutItem.PropertyChanged -= this.LayoutItemOnPropertyChanged;
            this.CameraStreamViewModel.HotkeyTriggered -= this.OnHotkeyTriggered;
            this.CameraStreamViewModel.PropertyChanged -= this.OnCameraStreamViewModelPropertyChanged;
            this.liveViewUserSettings.PropertyChanged -= this.LiveViewUserSettingsOnPropertyChanged;
            this.joystickService.JoystickMoved -= this.OnJoystickMoved;
            if (DevelopmentFeatures.ACSP)
            {
                   licenseInformationService.LicenseInformationChanged -=
                    OnLicenseStatusChanged;
            }
            else
            {
                   licenseSubscriptionService.LicenseStatusChanged -=
                    OnLicenseStatusChanged;
            }

            // On unload, the stop is sent without checking isContinuousPtzOngoing, and the flag is
            // not reset here.
            if (this.customizationClientSettings.SendPtzStop && !this.customizationClientSettings.JoystickBackgroundControl)
            {
                this.joystickService.StopPtz(ViewFrame?.Camera);
            }
        }

        public override void OnNavigatedTo(bool initial = false)
        {
            base.OnNavigatedTo(initial);
            // Overlays are re-read on every navigation to this view, including in the hotspot,
            // which OnLoaded skips.
            this.ShowOverlays = this.liveViewUserSettings.GetShowOverlaysSetting(ViewFrame);
            this.CameraStreamViewModel?.OnNavigatedTo(initial);
        }

        public override void OnNavigatedFrom(bool initial = false)
        {
            base.OnNavigatedFrom(initial);
            this.CameraStreamViewModel?.OnNavigatedFrom(initial);
        }

        public override void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = default(DispatcherPriority?))
        {
            base.RefreshPositionAndSize(dispatcherPriority);
            this.CameraStreamViewModel.RefreshPositionAndSize(dispatcherPriority);
        }

        public override void EnsureSnapshot()
        {
            base.EnsureSnapshot();
            this.CameraStreamViewModel.EnsureSnapshot();
        }

        public void TakeSnapshot()
        {
            // A snapshot needs an initialized video surface, a stream controller and a camera;
            // without them the method returns silently.
            if (!this.CameraStreamViewModel.SmoothVideoViewModel.IsInitialized
                || this.CameraStreamViewModel.SmoothVideoViewModel.StreamController == null
                || this.ViewFrame?.Camera == null)
            {
                return;
            }

            this.saveSnapshotService.TakeSnapshot(
                System.Windows.Application.Current.MainWindow,
                this.ViewFrame.Camera.Name,
                this.ViewFrame.Camera.Id,
                this.ViewFrame.Id,
                this.ViewFrame.CameraServerId,
                this.IsPlaybackMode
                    ? this.CameraStreamViewModel.SmoothVideoViewModel.StreamController.UtcPosition
                    : DateTime.UtcNow,
                this.CameraStreamViewModel.SmoothVideoViewModel.StreamController,
                true);
        }

        private FillMode GetFillMode()
        {
            // Frames that support dewarping always use Uniform, whatever the user setting.
            if (this.ViewFrame?.IsDewarpSupported == true)
            {
                // This check comes before the user setting, so dewarp-capable frames ignore
                // FillMode changes.
                return FillMode.Uniform;
            }

            switch (this.liveViewUserSettings.FillMode)
            {
                case Settings.FillMode.None:
                    return FillMode.None;
                case Settings.FillMode.Uniform:
                    return FillMode.Uniform;
                case Settings.FillMode.UniformToFill:
                    // UniformToFill applies only inside a grid; elsewhere it falls back to Uniform.
                    return this.IsInGrid ? FillMode.UniformToFill : FillMode.Uniform;
                default:
                    // Any FillMode value not listed above throws rather than falling back.
                    throw new ArgumentOutOfRangeException("FillMode");
            }
        }

        private MenuItemViewModel AddQualityMenuItems()
        {
            // The group title switches to the playback text while the stream is in playback mode;
            // the group always holds four entries: Automatic, High, Medium and Low.
            return new MenuItemViewModel(
                this.CameraStreamViewModel?.IsPlaybackMode ?? false ? Resources.Quality_Group_Playback : Resources.Quality_Group)
            {
                Items =
                {
                     CreateQualityMenuItem(Resources.Automatic, UserInteractionTelemetryResources.StreamingProfileAutomatic, QualityLevel.Automatic),
                     CreateQualityMenuItem(this.GetStringForQualityLevel(QualityLevel.High), UserInteractionTelemetryResources.StreamingProfileHigh, QualityLevel.High),
                     CreateQualityMenuItem(this.GetStringForQualityLevel(QualityLevel.Medium), UserInteractionTelemetryResources.StreamingProfileMedium, QualityLevel.Medium),
                     CreateQualityMenuItem(this.GetStringForQualityLevel(QualityLevel.Low), UserInteractionTelemetryResources.StreamingProfileLow, QualityLevel.Low),
                }
            };
        }

        /// <summary>
        /// Shows resolution and frame rate from the camera's media profile when its resolution is
        /// known, and otherwise a plain level label. Automatic and any other level return an empty
        /// string, so the Automatic entry uses its own resource text.
        /// </summary>
        private string GetStringForQualityLevel(QualityLevel qualityLevel)
        {
            var cameraMediaProfiles = this.ViewFrame?.Camera?.CameraMediaProfilesDtos;
            switch (qualityLevel)
            {
                case QualityLevel.High:
                    var highProfile = cameraMediaProfiles?.HighProfile?.VideoProfile;
                    if (highProfile?.Resolution == null)
                    {
                        return Resources.Quality_High;
                    }

                    ImageResolution profileResolution = highProfile.Resolution.ToImageResolution();
                    return Resources.Quality_High_Context_Menu_Tooltip.FormatUI(profileResolution.ToString(), highProfile.FrameRate);
                case QualityLevel.Medium:
                    var mediumProfile = cameraMediaProfiles?.MediumProfile?.VideoProfile;
                    if (mediumProfile?.Resolution == null)
                    {
                        return Resources.Quality_Medium;
                    }

                    profileResolution = mediumProfile.Resolution.ToImageResolution();
                    return Resources.Quality_Medium_Context_Menu_Tooltip.FormatUI(profileResolution.ToString(), mediumProfile.FrameRate);
                case QualityLevel.Low:
                    var lowProfile = cameraMediaProfiles?.LowProfile?.VideoProfile;
                    if (lowProfile?.Resolution == null)
                    {
                        return Resources.Quality_Low;
                    }

                    profileResolution = lowProfile.Resolution.ToImageResolution();
                    return Resources.Quality_Low_Context_Menu_Tooltip.FormatUI(profileResolution.ToString(), lowProfile.FrameRate);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The command stores the level through StreamingProfileHelper. The checked state is
        /// evaluated when the menu asks, so the item whose level equals the current
        /// ForcedQualityLevel shows as checked.
        /// </summary>
        private MenuItemViewModel CreateQualityMenuItem(string title, string telemetryName, QualityLevel quality) =>
            new MenuItemViewModel(title, telemetryName, o =>
                StreamingProfileHelper.SetForcedQuality(this, quality, this.liveViewUserSettings))
            {
                IsCheckedFunc = () => this.ForcedQualityLevel == quality
            };

        private void OnLicenseStatusChanged(object sender, object e)
        {
            // The active module is kept while it can still be enabled under the current license
            // state; otherwise, including when there is no active module, the view falls back to
            // live.
            if (this.CameraStreamViewModel.ActiveModule?.CanBeEnabled(this.IsLicensed) ?? false)
            {
                return;
            }

            this.CameraStreamViewModel.ChangeModule<LiveCameraViewModule>();
        }

        /// <summary>
        /// This bypasses the IsSelected setter, so no PTZ stop check runs for selections requested
        /// by modules.
        /// </summary>
        private void SetIsSelected(bool isSelected)
        {
            this.CameraStreamViewModel.SetIsSelected(isSelected);
            this.Set(isSelected, nameof(this.IsSelected));
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ILiveViewUserSettings.FillMode))
            {
                return;
            }

            this.FillMode = this.GetFillMode();
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            if (e.Name != HotkeyName.TakeSnapshot)
            {
                return;
            }

            // The snapshot is queued on the UI thread; only a TaskCanceledException thrown by the
            // dispatch call itself is caught and logged.
            if (this.CanTakeSnapShot())
            {
                try
                {
                    dispatcherService.BeginDispatchOnUIThread(this.TakeSnapshot);
                }
                catch (TaskCanceledException ex)
                {
                    Log.Warn($"Failed to take snapshot {ex}");
                }
            }

            // The hotkey is marked handled whether or not a snapshot was taken.
            e.SetHandled();
        }

        private bool CanTakeSnapShot()
        {
            // Comparing with false makes a missing camera or missing privileges count as not
            // allowed.
            return this.ViewFrame?.Camera?.UserPrivileges?.IsSnapshotPrevented == false;
        }

        private void OnSelectionRequested(object sender, EventArgs<bool> e)
        {
            // Module selection requests apply only when the parent is a container with more than
            // one child; a lone view ignores them.
            if (Parent is not ContainerViewBase containerViewBase || containerViewBase.Children.Count() <= 1)
            {
                return;
            }

            this.SetIsSelected(e.Data);
        }

        private void OnJoystickMoved(object sender, JoystickEventArgs e)
        {
            // The flag is updated before any filtering, so it also tracks joystick motion that is
            // not forwarded to this camera.
            this.isContinuousPtzOngoing = e.State.IsMoveDetected || e.State.IsZoomDetected;

            // Motion is forwarded only for a selected view that is active (or any selected view
            // when background control is on), playing, showing a camera with mechanical PTZ, and
            // on the live module.
            if (!this.IsSelected
                || ((!this.IsActive && !this.customizationClientSettings.JoystickBackgroundControl)
                || this.PlayState != ViewFramePlayState.Playing
                || this.ViewFrame?.Camera == null
                || !this.ViewFrame.IsMechanicalPtzUsed
                || (!(this.CameraStreamViewModel.ActiveModule is LiveCameraViewModule))))
            {
                return;
            }

            this.joystickService.MovePtz(this.ViewFrame.Camera, e.State);
        }

        private void LayoutItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Layout quality changes apply only outside the hotspot and only while the user has no
            // per-frame forced quality, which matches the precedence used in OnLoaded.
            if (e.PropertyName != nameof(LayoutItem.ForcedQuality)
                || this.IsInHotSpot
                || this.liveViewUserSettings.GetForcedQuality(ViewFrame) != QualityLevel.Automatic)
            {
                return;
            }

            this.ForcedQualityLevel = this.LayoutItem.ForcedQuality;
        }

        private void OnMenuItemsUpdated(object sender, EventArgs<IReadOnlyList<MenuItemViewModel>> e)
        {
            // With no camera, or with live view unavailable, the menu is emptied and any module
            // items are dropped.
            if (this.ViewFrame?.Camera == null
                || this.ViewFrame?.Camera?.LiveViewAvailability == CameraLiveViewAvailabilityDto.Unavailable)
            {
                lock (this.menuItemsLock)
                {
                    this.MenuItems.Clear();
                }

                return;
            }

            // The list is built outside the lock and swapped in under it, in this order: module
            // items, then the quality group (outside the hotspot), then the overlay toggle when
            // the frame has removable overlays.
            var list = new List<MenuItemViewModel>();
            if (e?.Data != null)
            {
                list.AddRange(e.Data);
            }

            if (!this.IsInHotSpot)
            {
                list.Add(this.AddQualityMenuItems());
            }

            if (this.ViewFrame?.HasRemovableOverlays ?? false)
            {
                // Each click stores the inverse of the current ShowOverlays value.
                var item = new MenuItemViewModel(Resources.Playback_Toggle_Overlays, UserInteractionTelemetryResources.ToggleShowOverlays, o =>
                            StreamingProfileHelper.SetShowOverlays(this, !this.ShowOverlays, this.liveViewUserSettings))
                {
                    IsCheckedFunc = () => this.ShowOverlays,
                };
                list.Add(item);
            }

            lock (this.menuItemsLock)
            {
                this.MenuItems.Clear();
                this.MenuItems.AddRange(list);
            }
        }

        private void OnCameraStreamViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ICameraStreamViewModel.VideoSurfaceSize))
            {
                return;
            }

            // Changes to the stream's surface size are re-raised under this view model's own
            // VideoSurfaceSize name, so bindings to this wrapper update as well.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.VideoSurfaceSize)));
        }
    }
}
