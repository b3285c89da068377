/*
 * View model for the main window. It holds the content shown inside the window, the window state
 * and the title, and offers activate, close, restart and theme-switch operations.
 * MainWindowContent is assigned from outside, and Set raises change notification so the view swaps
 * content. The Window property resolves the owning WPF window from the view on each access, so
 * Restart and anything else that uses it needs the view to be attached.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.Themes;
using CA.Core;
using CA.Core.ApplicationSettings;
using Client.Common.Settings;
using Client.Properties;
using JetBrains.Annotations;

namespace Client.Application.ApplicationWindow.Private.Acm
{
    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmMainWindowViewModel : WindowViewModelBase, IAcmMainWindowViewModel, IMainWindowViewModel, IMainWindow
    {
        private readonly IApplicationSettingsService applicationSettingsService;
        private readonly ISettingsService settingsService;
        private readonly IViewService viewService;
        private readonly IThemeService themeService;
        private readonly IProductInformation productInformation;

        public AcmMainWindowViewModel(
            IApplicationSettingsService applicationSettingsService,
            ISettingsService settingsService,
            IViewService viewService,
            IThemeService themeService,
            IProductInformation productInformation)
        {
            this.applicationSettingsService = applicationSettingsService;
            this.settingsService = settingsService;
            this.viewService = viewService;
            this.themeService = themeService;
            this.productInformation = productInformation;
            SwitchThemeCommand = new RelayCommand(SwitchTheme);
        }

        public IViewModelBase MainWindowContent
        {
            get { return Get<IViewModelBase>(); }
            set { Set(value); }
        }

        public string ProductFullName
        {
            get
            {
                // The title shows only the UI full name when the version parses as valid and has
                // no Info part. Otherwise the raw version string is appended in brackets, e.g.
                // "{name} [{version}]".
                var version = new SoftwareVersion(productInformation.ProductVersion);
                return version.IsVersionValid && version.Info == null
                    ? productInformation.ProductUIFullName
                    : string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", productInformation.ProductUIFullName, productInformation.ProductVersion);
            }
        }

        public WindowState WindowState
        {
            get { return Get<WindowState>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Explicit implementation, so callers through IMainWindowViewModel read and write the same
        /// notified WindowState.
        /// </summary>
        WindowState IMainWindowViewModel.State
        {
            get { return WindowState; }
            set { WindowState = value; }
        }

        public Window Window => View.FindOwner();

        public ICommand SwitchThemeCommand { get; }

        public void Close()
        {
            Close(true);
        }

        public void Activate()
        {
            // A minimized window is set back to Normal before activation. Maximized and Normal are
            // left unchanged.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            viewService.Activate(this);
        }

        public void Restart()
        {
            // Both settings stores are saved before the close starts, so the restarted process
            // reads current values.
            applicationSettingsService.Save();
            settingsService.Save();
            // The new process is started from the Closed handler, so it launches only after this
            // window has finished closing. If closing is cancelled, no restart happens.
            Window.Closed +=
                (sender, args) => Process.Start(Assembly.GetEntryAssembly().Location, Environment.CommandLine);
            Window.Close();
        }

        private void SwitchTheme()
        {
            themeService.SwitchTheme();
        }
    }
}
