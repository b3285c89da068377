/*
 * View model of a monitor window that shows one tab group on a chosen screen. It keeps two
 * full-screen states: IsFullScreen for the window itself, applied through an IFullScreenService
 * created in OnLoaded, and TabNavigationViewModel.IsInFullScreen for the content. The handlers for
 * main-window closing, an empty tab group and hotkeys are attached in OnLoaded and detached in
 * Unregister, so toggling needs the view to be loaded first. If the main window closes while this
 * window is full screen, its screen is saved for the tab group; any other unload clears the group.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI;
using Client.Common.UI.Customization;
using Client.Tabs.FullScreen;
using Client.Tabs.Settings;
using Client.Themes.Svg;

namespace Client.Tabs.Monitor
{
    class TabWindowModel : WindowViewModelBase
    {
        #region Fields

        private readonly ITabService tabService;
        private readonly ITabUserSettings tabUserSettings;
        private readonly IHotkeyService hotkeyService;
        private readonly ICustomizationClientSettings customizationClientSettings;
        private readonly IScreenService screenService;
        private readonly Func<Window, IFullScreenService> fullScreenServiceProvider;
        /// <summary>
        /// Created in OnLoaded from the owning window; ToggleFullScreen and CloseFullScreen use it.
        /// </summary>
        private IFullScreenService fullScreenService;
        /// <summary>
        /// True once a close of the main window has gone through without being cancelled.
        /// </summary>
        private bool isMainWindowClosing;
        /// <summary>
        /// Content-focus state saved on entering window full screen and restored on leaving it.
        /// </summary>
        private bool hasBeenPreviouslyInFocusOnContent;

        #endregion

        public TabWindowModel(
            ITabService tabService,
            ITabUserSettings tabUserSettings,
            ITabNavigationViewModel tabNavigationViewModel,
            IHotkeyService hotkeyService,
            ICustomizationClientSettings customizationClientSettings,
            IScreenService screenService,
            Func<Window, IFullScreenService> fullScreenServiceProvider,
            Screen screen,
            bool fullScreen)
        {
            this.tabService = tabService;
            this.tabUserSettings = tabUserSettings;
            this.hotkeyService = hotkeyService;
            this.customizationClientSettings = customizationClientSettings;
            this.screenService = screenService;
            this.fullScreenServiceProvider = fullScreenServiceProvider;

            TabNavigationViewModel = tabNavigationViewModel;
            TabNavigationViewModel.IsInFullScreen = fullScreen;
            IsFullScreen = fullScreen;

            Screen = screen;

            ToggleFullscreenCommand = new RelayCommand(ToggleFullScreen);
            // Can run when either the window or the content is full screen.
            CloseFullScreenCommand = new RelayCommand(CloseFullScreen, () => IsFullScreen || TabNavigationViewModel.IsInFullScreen);

            // Switches only the content state and leaves the window's own full-screen state as it
            // is.
            ToggleFocusContentCommand = new RelayCommand(() =>
             {
                 TabNavigationViewModel.IsInFullScreen = !TabNavigationViewModel.IsInFullScreen;
             });
        }

        #region Public properties

        public ITabNavigationViewModel TabNavigationViewModel
        {
            get => Get<ITabNavigationViewModel>();
            set => Set(value);
        }

        public Screen Screen { get; set; }

        public ICommand ToggleFullscreenCommand { get; }

        public ICommand CloseFullScreenCommand { get; }

        public ICommand ToggleFocusContentCommand { get; }

        /// <summary>
        /// FullScreenIconTemplateKey, ShowWindowBorders and ResizeMode are computed from
        /// IsFullScreen and have no setters.
        /// </summary>
        public string FullScreenIconTemplateKey => IsFullScreen ? IconKeys.CloseFullscreenIconTemplate : IconKeys.OpenFullscreenIconTemplate;
        public bool ShowWindowBorders => IsFullScreen == false;

        public ResizeMode ResizeMode => IsFullScreen == false ? ResizeMode.CanResize : ResizeMode.NoResize;

        public bool IsFullScreen
        {
            get => Get<bool>();
            set => Set(value);
        }

        #endregion

        #region Inherited members

        public override void OnLoaded()
        {
            base.OnLoaded();

            if (System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.Closing += MainWindowOnClosing;
            }

            TabNavigationViewModel.IsEmpty += OnIsEmpty;

            hotkeyService.HotkeyTriggered += OnHotkeyTriggered;

            // The full-screen service is bound to the window that owns this view, which can only
            // be found once the view is loaded.
            fullScreenService = fullScreenServiceProvider(View.FindOwner());
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            Unregister();
        }

        #endregion

        #region Private members

        private void Unregister()
        {
            // Only a main-window shutdown of a full-screen window keeps the group, saving its
            // screen under the TabGroupId; any other unload, such as closing this window alone,
            // clears the tab group.
            if (isMainWindowClosing && IsFullScreen)
            {
                tabUserSettings.TabGroupToScreenDictionary[TabNavigationViewModel.TabGroupId] = screenService.FromWindow(View.FindOwner());
            }
            else
            {
                tabService.ClearTabGroup(TabNavigationViewModel.TabGroupId);
            }

            if (System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.Closing -= MainWindowOnClosing;
            }

            TabNavigationViewModel.IsEmpty -= OnIsEmpty;

            hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
        }

        private void MainWindowOnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (IsFullScreen)
            {
                // The screen is saved before the Cancel check, so it is recorded even if the close
                // is cancelled.
                tabUserSettings.TabGroupToScreenDictionary[TabNavigationViewModel.TabGroupId] = screenService.FromWindow(View.FindOwner());
            }

            if (e.Cancel)
            {
                return;
            }

            // The flag is set before Unregister so that Unregister keeps the tab group instead of
            // clearing it.
            isMainWindowClosing = true;
            Unregister();
            Close(true);
        }

        /// <summary>
        /// Closes this window once its tab group has no tabs left.
        /// </summary>
        private void OnIsEmpty(object sender, EventArgs eventArgs)
        {
            Unregister();
            Close(true);
        }

        private void ToggleFullScreen()
        {
            // Example: with content focus off, entering full screen saves false and turns focus
            // on; leaving closes the full screen and restores false.
            IsFullScreen = !IsFullScreen;
            if (IsFullScreen)
            {
                hasBeenPreviouslyInFocusOnContent = TabNavigationViewModel.IsInFullScreen;
                TabNavigationViewModel.IsInFullScreen = true;
                fullScreenService.OpenFullScreen();
            }
            else
            {
                fullScreenService.CloseFullScreen();
                TabNavigationViewModel.IsInFullScreen = hasBeenPreviouslyInFocusOnContent;
            }
            OnPropertiesChanged();
        }

        private void CloseFullScreen()
        {
            if (IsFullScreen)
            {
                fullScreenService.CloseFullScreen();
                IsFullScreen = false;
            }

            // Unlike leaving through ToggleFullScreen, content focus is always turned off here
            // rather than restored from the saved state.
            TabNavigationViewModel.IsInFullScreen = false;
            OnPropertiesChanged();
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            if (e.Name == HotkeyName.FullScreenToggle)
            {
                // Only allow projected monitors to toggle. Not the main one, since that can be done
                // via the tab layout. This is also needed since all the opened windows will trigger the hotkeyHandler.
                if (View.FindOwner().IsActive || customizationClientSettings.JoystickBackgroundControl)
                {
                    e.SetHandled();
                    ToggleFullScreen();
                }
            }
        }

        #endregion
    }
}
