/*
 * View model for the ACS main window: it holds the content shown in the window, the window state
 * and the product title. It also supplies the commands for leaving full screen and switching
 * theme, and it activates, closes and restarts the window. A restart saves both settings stores
 * first and then starts a new process from the window's Closed event.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Client.Tabs.Main.FullScreen;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.Themes;
using CA.Core;
using CA.Core.ApplicationSettings;

namespace Client.Application.ApplicationWindow.Private.Acs
{
    [SingleInstance]
    [AcsOnly]
    public class AcsMainWindowViewModel
        : WindowViewModelBase, IAcsMainWindowViewModel, IMainWindowViewModel, IMainWindow
    {
        /// <summary>
        /// Application-wide settings; Restart saves them before closing so the new instance starts
        /// from the saved values.
        /// </summary>
        private readonly IApplicationSettingsService applicationSettingsService;
        /// <summary>
        /// Client settings store, also saved by Restart before the window closes.
        /// </summary>
        private readonly Common.Settings.ISettingsService settingsService;
        private readonly IViewService viewService;
        private readonly IMainWindowFullScreenService fullScreenService;
        private readonly IThemeService themeService;
        private readonly IProductInformation productInformation;

        public AcsMainWindowViewModel(IApplicationSettingsService applicationSettingsService, Common.Settings.ISettingsService settingsService, IViewService viewService, IMainWindowFullScreenService fullScreenService, IThemeService themeService, IProductInformation productInformation)
        {
            this.applicationSettingsService = applicationSettingsService;
            this.settingsService = settingsService;
            this.viewService = viewService;
            this.fullScreenService = fullScreenService;
            this.themeService = themeService;
            CloseFullScreenCommand = new RelayCommand(CloseFullScreen);
            SwitchThemeCommand = new RelayCommand(SwitchTheme);
            this.productInformation = productInformation;
        }

        /// <summary>
        /// Set by the content selector to the log-on screen, the tabs or the workspace container;
        /// the window shows whatever view model is here.
        /// </summary>
        public IViewModelBase MainWindowContent
        {
            get => Get<IViewModelBase>();
            set => Set(value);
        }

        public string ProductFullName
        {
            get
            {
                // The version string is parsed on every read. A valid version with no extra Info
                // is shown as the bare product name, and any other version, including one that
                // fails to parse, is appended as "Name [version]".
                var version = new SoftwareVersion(productInformation.ProductVersion);
                if (version.IsVersionValid && version.Info == null)
                {
                    return productInformation.ProductUIFullName;
                }
                else
                {
                    // The invariant culture keeps the title format the same whatever the user's
                    // locale.
                    return string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "{0} [{1}]", productInformation.ProductUIFullName, productInformation.ProductVersion);
                }
            }
        }

        public WindowState State { get => Get<WindowState>(); set => Set(value); }

        /// <summary>
        /// Resolved from the bound view on each read; Restart depends on it to reach the window it
        /// hooks and closes.
        /// </summary>
        public System.Windows.Window Window => View.FindOwner();

        public ICommand CloseFullScreenCommand { get; }
        public ICommand SwitchThemeCommand { get; }

        public void Activate()
        {
            // A minimized window is first set back to Normal, so the activation that follows
            // brings up a visible window.
            if (State == WindowState.Minimized)
            {
                State = WindowState.Normal;
            }
            viewService.Activate(this);
        }

        public void Close()
        {
            Close(true);
        }

        public void Restart()
        {
            applicationSettingsService.Save();
            settingsService.Save();
            // Start a new instance of this application when this instance closes.
            Window.Closed += (sender, args) => Process.Start(Assembly.GetEntryAssembly().Location, Environment.CommandLine);
            Window.Close();
        }

        private void CloseFullScreen()
        {
            fullScreenService.CloseFullScreen();
        }

        private void SwitchTheme()
        {
            themeService.SwitchTheme();
        }
    }
}
