/*
 * Builds and maintains the right-click menu for a single camera frame in the live view, and turns
 * each menu choice into an action on that frame, its screen placement, its stream quality, PTZ
 * control or a decoder. SetCamera stores the frame and subscribes to camera updates and device
 * cache flushes. Each of those events rebuilds the whole menu in CreateMenuItems, which reports
 * the new menu through MenuItemsUpdated. Consumers read a copy of the menu with GetMenuItems. Most
 * items take the frame view model, a screen parameter, a decoder or a preset as their command
 * parameter, which the Execute handlers cast back. UnsetCamera removes both subscriptions.
 */
namespace Client.LiveView.Views.Private.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.Text;
    using Client.Common.Cache.Devices;
    using Client.Common.Cameras.Data;
    using Client.Common.RubicDecoder;
    using Client.Common.UI;
    using Client.Common.UI.Controls.CustomToolTip;
    using Client.Configuration.Cameras.ViewSettings;
    using Client.LiveView.FullScreen;
    using Client.LiveView.Ptz;
    using Client.LiveView.Settings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;
    using Client.LiveView.WorkspaceLiveView.Monitor;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Streaming.MediaStreaming;
    using Client.Tabs.FullScreen;
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    using FocusToolWindow = Client.Views.Cameras.Modules.Live.Private.FocusToolWindow;
    using MenuItemViewModel = Client.LiveView.Views.UI.MenuItemViewModel;
    using Client.Views.Settings;

    public class CameraContextMenuService : ICameraContextMenuService
    {
        /// <summary>
        /// Injected services; the screen, decoder and device cache services are queried every time
        /// the menu is rebuilt.
        /// </summary>
        private readonly IScreenService screenService;
        private readonly IViewService viewService;
        private readonly IDecoderService decoderService;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Factory that builds the focus tool view model for a given camera when the Set Focus item
        /// is chosen.
        /// </summary>
        private readonly Func<CameraModel, FocusToolWindowViewModel> focusToolProvider;

        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly IMonitorService monitorService;
        private readonly IFullScreenService fullScreenService;

        /// <summary>
        /// The frame the menu belongs to, set by SetCamera; every menu builder and command handler
        /// reads it.
        /// </summary>
        private CameraViewFrameViewModel cameraViewFrameViewModel;
        private CameraModel camera;
        /// <summary>
        /// Current finished menu; it is replaced as a whole on each rebuild rather than edited in
        /// place.
        /// </summary>
        private IList<MenuItemViewModelBase> menuItems;

        public CameraContextMenuService(
            ILiveViewUserSettings liveViewUserSettings,
            IMonitorService monitorService,
            IFullScreenService fullScreenService,
            IScreenService screenService,
            IViewService viewService,
            IDecoderService decoderService,
            IDeviceCacheService deviceCacheService,
            IDispatcherService dispatcherService,
            Func<CameraModel, FocusToolWindowViewModel> focusToolProvider)
        {
            this.liveViewUserSettings = liveViewUserSettings;
            this.monitorService = monitorService;
            this.fullScreenService = fullScreenService;
            this.screenService = screenService;
            this.viewService = viewService;
            this.decoderService = decoderService;
            this.deviceCacheService = deviceCacheService;
            this.dispatcherService = dispatcherService;
            this.focusToolProvider = focusToolProvider;

            // Starts empty, so GetMenuItems called before SetCamera returns an empty list.
            this.menuItems = new List<MenuItemViewModelBase>();
        }

        public event EventHandler<EventArgs> MenuItemsUpdated;

        public IList<MenuItemViewModelBase> GetMenuItems()
        {
            // Returns a copy, so callers cannot add or remove entries in the service's own list.
            lock(this.menuItems)
            {
                return new List<MenuItemViewModelBase>(this.menuItems);
            }
        }

        /// <summary>
        /// Precondition: the view model and its Camera must be non-null, because the camera is
        /// dereferenced to subscribe to its Updated event.
        /// </summary>
        public void SetCamera(CameraViewFrameViewModel newCameraViewFrameViewModel)
        {
            this.cameraViewFrameViewModel = newCameraViewFrameViewModel;
            this.camera = this.cameraViewFrameViewModel.Camera;

            this.camera.Updated += this.OnCameraUpdated;
            this.deviceCacheService.FlushPerformed += this.OnDeviceCacheUpdated;

            // Builds the menu once straight away, so it is available before any camera or cache
            // event fires.
            this.OnCameraUpdated(this, null);
        }

        /// <summary>
        /// Must follow SetCamera; it detaches from the same camera and cache events that SetCamera
        /// attached to.
        /// </summary>
        public void UnsetCamera()
        {
            this.camera.Updated -= this.OnCameraUpdated;
            this.deviceCacheService.FlushPerformed -= this.OnDeviceCacheUpdated;
        }

        private void OnCameraUpdated(object sender, EventArgs e)
        {
            this.CreateMenuItems();
        }

        private void OnDeviceCacheUpdated(object sender, EventArgs eventArgs)
        {
            // Unlike camera updates, which rebuild on the thread that raised them, cache flushes
            // rebuild through the dispatcher's UI-thread dispatch.
            this.dispatcherService.DispatchOnUIThread(this.CreateMenuItems);
        }

        private void CreateMenuItems()
        {
            // Rebuilding without a frame is rejected here rather than failing deeper in the
            // builders.
            Parameter.RequiresNotNull(this.cameraViewFrameViewModel);

            // A fresh list is built and assigned only once it is whole, so GetMenuItems never
            // copies a menu that is still being filled.
            var menuItems = new List<MenuItemViewModelBase>();
            
            menuItems.Add(this.CreateNavigateMenuItem());

            // Show On Screen appears only when there is something to pick. With one screen and no
            // decoders for the camera's server the item is omitted; with two screens, or one
            // decoder, it is added.
            var decoders = this.decoderService.GetDecoders(new[] { this.cameraViewFrameViewModel.Camera.ServerId });
            if (this.screenService.Screens.Count > 1 || decoders.Any())
            {
                menuItems.Add(this.CreateShowOnScreenMenuItem());
            }

            menuItems.Add(this.CreateTakeSnapshotMenuItem());
            menuItems.Add(this.AddQualityMenuItems());

            // PTZ entries need both the user's PTZ privilege and the frame's PTZ capability, and
            // they come after a separator.
            if (this.HasPtzCapabilities())
            {
                menuItems.Add(new SeparatorViewModel());
                menuItems.Add(this.CreateUseMechanicalPtzMenuItem());
                menuItems.Add(this.CreatePtzPresetMenuItem());
            }

            if (this.HasFocusCapability())
            {
                menuItems.Add(this.CreateSetFocusMenuItem());
            }

            // The salvo bar toggle is offered only for frames that are part of a salvo.
            if (this.cameraViewFrameViewModel.IsInSalvo)
            {
                menuItems.Add(new SeparatorViewModel());
                menuItems.Add(this.CreateToggleSalvoBarMenuItem());
            }

            this.menuItems = menuItems;

            // Raised with null arguments after the new list is stored, so handlers that call
            // GetMenuItems receive the rebuilt menu.
            this.MenuItemsUpdated?.Invoke(this, null);
        }

        private bool CanTakeSnapshot()
        {
            // Evaluated only at build time; a privilege change reaches the menu through the next
            // camera update and rebuild.
            return !this.camera.UserPrivileges.IsSnapshotPrevented;
        }

        private bool HasFocusCapability()
        {
            return this.cameraViewFrameViewModel.ViewFrame != null && this.cameraViewFrameViewModel.Capabilities != null && this.cameraViewFrameViewModel.Capabilities.HasFocus;
        }

        private bool HasPtzCapabilities()
        {
            // Each link in the chain is checked for null, so a frame without a view frame, camera
            // or privileges reports no PTZ support instead of throwing.
            return this.cameraViewFrameViewModel.ViewFrame != null && this.cameraViewFrameViewModel.ViewFrame.Camera != null && this.cameraViewFrameViewModel.ViewFrame.Camera.UserPrivileges != null && this.cameraViewFrameViewModel.ViewFrame.Camera.UserPrivileges.HasPtzAccess && this.cameraViewFrameViewModel.Capabilities != null && this.cameraViewFrameViewModel.Capabilities.HasPtz;
        }

        /// <summary>
        /// Builds a Quality group with four fixed choices, Automatic, High, Medium and Low, in that
        /// order.
        /// </summary>
        private MenuItemViewModel AddQualityMenuItems()
        {
            List<MenuItemViewModelBase> subMenuItems = new List<MenuItemViewModelBase>
                                                                   {
                                                                       this.CreateQualityMenuItem(Resources.Quality_Automatic, QualityLevel.Auto),
                                                                       this.CreateQualityMenuItem(Resources.Quality_High, QualityLevel.Hd),
                                                                       this.CreateQualityMenuItem(Resources.Quality_Medium, QualityLevel.Sd),
                                                                       this.CreateQualityMenuItem(Resources.Quality_Low, QualityLevel.Low)
                                                                   };
            return new CameraMenuItemViewModel(Resources.Quality_Group, subMenuItems: subMenuItems);
        }

        private MenuItemViewModelBase CreateQualityMenuItem(string title, QualityLevel quality)
        {
            // The command sets the forced quality on the frame and also persists it in the user
            // settings under the cached view frame.
            var command = new RelayCommand(
                o =>
                    {
                        this.cameraViewFrameViewModel.ForcedQualityLevel = quality;
                        this.liveViewUserSettings.UpdateForcedQuality(CachedViewFrames.Find(this.cameraViewFrameViewModel.ViewFrame), quality);
                    });

            // The checked state is read live, so the item whose level equals the frame's current
            // forced level shows as checked.
            return new CameraMenuItemViewModel(
                title,
                command,
                isCheckedGetter: () => this.cameraViewFrameViewModel.ForcedQualityLevel == quality);
        }

        /// <summary>
        /// In single view the item becomes Back and runs the page's navigate-back command;
        /// otherwise it navigates. Both forms pass the frame view model as the parameter, and both
        /// use CanNavigate to decide whether they are enabled.
        /// </summary>
        private MenuItemViewModel CreateNavigateMenuItem()
        {
            ICommand navigateCommand = new RelayCommand(ExecuteNavigate, this.CanNavigate);
            string navigateTitle = Resources.Views_Navigate;
            if (this.cameraViewFrameViewModel.ViewPageViewModel.IsInSingleViewFunc != null &&
                this.cameraViewFrameViewModel.ViewPageViewModel.IsInSingleViewFunc.Invoke())
            {
                navigateTitle = Resources.Views_Back;
                navigateCommand = new RelayCommand(ExecuteNavigateBack, this.CanNavigate);
            }

            return new CameraMenuItemViewModel(
                 navigateTitle,
                 navigateCommand,
                 this.cameraViewFrameViewModel,
                 true);
        }

        private MenuItemViewModel CreateShowOnScreenMenuItem()
        {
            IList<MenuItemViewModel> screenSubMenuItems = new List<MenuItemViewModel>();
            // Screens that already show this frame are skipped, so only other screens are listed.
            foreach (Screen s in this.screenService.Screens)
            {
                if (this.screenService.IsOnScreen(this.cameraViewFrameViewModel, s))
                    continue;

                // Screen indexes start at zero, so Index 0 is shown as 1.
                string menuHeader = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Views_Screen, s.Index + 1);
                ICommand menuCommand = new RelayCommand(this.ExecuteShowOnScreen);
                // Each entry carries the frame together with its target screen, which
                // ExecuteShowOnScreen unpacks.
                var ps = new ShowOnScreenCommandParameter(this.cameraViewFrameViewModel, s);

                var menuItem = new CameraMenuItemViewModel(menuHeader, menuCommand, ps)
                                   {
                                       ToolTip = new ScreenToolTip(s)
                                   };

                screenSubMenuItems.Add(menuItem);
            }
          
            // Decoders for the camera's server follow the screen entries; an entry is enabled only
            // when the decoder is online and in normal maintenance status.
            var decoders = this.decoderService.GetDecoders(new[] { this.cameraViewFrameViewModel.Camera.ServerId });
            foreach (DecoderModel d in decoders)
            {
                var menuItem = new CameraMenuItemViewModel(d.Name, new RelayCommand(this.OpenOnDecoder), d)
                               {
                                   ToolTip = this.decoderService.GetDecoderTooltip(d, CachedViewFrames.FindAll(this.cameraViewFrameViewModel?.ViewFrame)),
                                   IsEnabled = d.NetworkStatus == NetworkStatus.Online && d.MaintenanceStatus == MaintenanceStatus.Normal
                               };
                screenSubMenuItems.Add(menuItem);
            }

            return new CameraMenuItemViewModel(Resources.ViewGroupsControl_ShowOnScreen, subMenuItems: screenSubMenuItems);
        }

        private void OpenOnDecoder(object decoder)
        {
            // The decoder presentation task is not awaited; its result is handed to FailOnFaulted.
            this.decoderService.PresentViewFramesAsync((DecoderModel)decoder, CachedViewFrames.FindAll(this.cameraViewFrameViewModel.ViewFrame)).FailOnFaulted();
        }

        private MenuItemViewModel CreateTakeSnapshotMenuItem()
        {
            ICommand takeSnapshotCommand = new RelayCommand(ExecuteTakeSnapshot);
            // The snapshot item stays visible when snapshots are prevented, but it is disabled.
            return new CameraMenuItemViewModel(Resources.Views_TakeSnapshot, takeSnapshotCommand, this.cameraViewFrameViewModel) { IsEnabled = this.CanTakeSnapshot() };
        }

        private MenuItemViewModel CreateUseMechanicalPtzMenuItem()
        {
            // The view frame is captured once, so the checked state reads the same frame that the
            // command toggles.
            var viewFrame = this.cameraViewFrameViewModel.ViewFrame;
            ICommand useMechanicalPtzCommand = new RelayCommand(ExecuteUseMechanicalPtzSwitch);
            return new CameraMenuItemViewModel(Resources.Views_UseMechanicalPtz, useMechanicalPtzCommand, viewFrame, isCheckedGetter: () => viewFrame.IsMechanicalPtzUsed);
        }

        private MenuItemViewModel CreatePtzPresetMenuItem()
        {
            var presetMenuItems = new List<MenuItemViewModelBase>();

            // While playback is paused, the presets entry is a placeholder whose command can never
            // execute, so it shows disabled and has no submenu.
            if (this.cameraViewFrameViewModel.PlayState == ViewFramePlayState.Paused)
            {
                return new CameraMenuItemViewModel(
                           Resources.Views_Presets,
                           new RelayCommand(_ => { }, _ => false));
            }

            // Presets are listed in name order, and each entry passes its Preset object to
            // ExecuteGotoPreset.
            var cameraPresets = this.cameraViewFrameViewModel.Camera.PtzPresets.OrderBy(preset => preset.Name);
            foreach (Preset preset in cameraPresets)
            {
                var menuItem = new CameraMenuItemViewModel(
                    FormatPresetName(preset.Name?.EncodeFromUnicodeToUtf8()),
                    new RelayCommand(this.ExecuteGotoPreset),
                    preset);

                presetMenuItems.Add(menuItem);
            }

            // The separator is added only when at least one preset exists; the refresh entry
            // always comes last.
            if (cameraPresets.Any())
            {
                presetMenuItems.Add(new SeparatorViewModel());
            }

            var refreshMenuItem = new CameraMenuItemViewModel(
                    Resources.LiveView_Tools_RefreshPtzPresets,
                    new RelayCommand(_ => this.cameraViewFrameViewModel.RefreshPresets()));

            presetMenuItems.Add(refreshMenuItem);
            return new CameraMenuItemViewModel(Resources.Views_Presets, subMenuItems: presetMenuItems);
        }

        private static string FormatPresetName(string presetName)
        {
            if (string.IsNullOrEmpty(presetName))
            {
                return string.Empty;
            }

            // WPF menu headers treat an underscore as an access key marker, and doubling it shows
            // a literal underscore. For example "Gate_1" becomes "Gate__1" and is displayed as
            // "Gate_1". Null or empty names become an empty string.
            return presetName.Replace("_", "__");
        }

        private MenuItemViewModel CreateSetFocusMenuItem()
        {
            ICommand setFocusCommand = new RelayCommand(this.ExecuteShowFocusTool);
            return new CameraMenuItemViewModel(Resources.Views_SetFocus, setFocusCommand, this.cameraViewFrameViewModel);
        }

        private MenuItemViewModel CreateToggleSalvoBarMenuItem()
        {
            ICommand toggleSalvoBarCommand = new RelayCommand(this.ExecuteToggleSalvoBar);
            return new CameraMenuItemViewModel(
                               Resources.Views_SalvoBar,
                               toggleSalvoBarCommand,
                               isCheckedGetter: () => this.cameraViewFrameViewModel.SalvoBarVisibility == Visibility.Visible);
        }

        private void ExecuteShowOnScreen(object parameter)
        {
            ShowOnScreenCommandParameter p = (ShowOnScreenCommandParameter)parameter;
            // If the chosen screen holds the main window, the frame opens full screen there;
            // otherwise the monitor on that screen navigates to the frame's layout item.
            if (this.screenService.IsOnScreen(Application.Current.MainWindow, p.Screen))
            {
                this.fullScreenService.OpenInFullScreen(p.ViewFrameViewModel.LayoutItem);
            }
            else
            {
                this.monitorService.Navigate(p.ViewFrameViewModel.LayoutItem, p.Screen);
            }
        }

        private void ExecuteGotoPreset(object parameter)
        {
            var preset = (Preset) parameter;
            // Moves the camera using both the preset's name and its token.
            this.cameraViewFrameViewModel.GotoPreset(preset.Name, preset.Token);
        }

        private static void ExecuteUseMechanicalPtzSwitch(object parameter)
        {
            CameraViewFrame viewFrame = (CameraViewFrame)parameter;
            viewFrame.IsMechanicalPtzUsed = !viewFrame.IsMechanicalPtzUsed;
        }

        private static void ExecuteTakeSnapshot(object parameter)
        {
            CameraViewFrameViewModel viewFrameViewModel = (CameraViewFrameViewModel)parameter;
            viewFrameViewModel.TakeSnapshot(true);
        }

        private bool CanNavigate(object parameter)
        {
            // Shared enable check for the navigate and back commands; the page's CanNavigateFunc
            // must be set, because it is invoked without a null check.
            return this.cameraViewFrameViewModel.ViewPageViewModel.CanNavigateFunc.Invoke();
        }

        private static void ExecuteNavigate(object parameter)
        {
            CameraViewFrameViewModel viewFrameViewModel = (CameraViewFrameViewModel)parameter;
            viewFrameViewModel.Navigate();
        }

        private static void ExecuteNavigateBack(object parameter)
        {
            CameraViewFrameViewModel viewFrameViewModel = (CameraViewFrameViewModel)parameter;
            viewFrameViewModel.NavigateBackCommand.Execute(null);
        }

        private void ExecuteShowFocusTool(object parameter)
        {
            var camera = (CameraViewFrameViewModel)parameter;
            // Shows the focus tool window for the frame, together with a view model that the
            // injected factory creates for the frame's camera.
            this.viewService.Show<FocusToolWindow>(camera, this.focusToolProvider.Invoke(camera?.Camera));
        }

        private void ExecuteToggleSalvoBar(object parameter)
        {
            // Visible becomes Collapsed, and any other state, Collapsed or Hidden, becomes
            // Visible.
            this.cameraViewFrameViewModel.SalvoBarVisibility = this.cameraViewFrameViewModel.SalvoBarVisibility == Visibility.Visible
                                                                   ? Visibility.Collapsed
                                                                   : Visibility.Visible;
        }
    }
}
