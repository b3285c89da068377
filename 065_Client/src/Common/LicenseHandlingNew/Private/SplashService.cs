/*
 * Shows the license splash as a modal dialog over the main window, one at a time, and puts the
 * request off when it would get in the way. Show returns at once if a splash is open or the
 * license management page is on screen; otherwise it queues work on the UI thread. That work
 * postpones itself by subscribing to the main window's Activated event when the window is
 * minimized, or to the Closed event of a modal window found under the main or monitor windows.
 * Each of those handlers calls Show again. IsSplashOpen is set under a lock just before the dialog
 * opens and cleared in a finally block after it closes.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.ApplicationWindow;
using Client.Application.TelvonexBackground;
using Client.Configuration.Tab;
using Client.Tabs;
using Client.Tabs.Monitor;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common.LicenseHandlingNew.Private
{
    [SingleInstance]
    internal class SplashService : ISplashService
    {
        private readonly IMainWindowViewModel acsMainWindowViewModel;
        private readonly IMonitorService monitorService;
        private readonly IViewService viewService;
        private readonly ITelvonexBackgroundService telvonexBackgroundService;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<ILicenseSplashViewModel> licenseSplashViewModelProvider;
        private readonly ITabService tabService;
        /// <summary>
        /// Reads Window's non-public _showingAsDialog field; TryGetChildDialog uses it to tell
        /// whether a window is currently open through ShowDialog.
        /// </summary>
        private readonly FieldInfo showingAsDialogFieldInfo = typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Guards the check-and-set of IsSplashOpen. The test in Show before dispatching runs
        /// without this lock, so two queued calls can both pass it, and only the locked test stops
        /// the second one.
        /// </summary>
        private readonly object isOpenLock;

        public SplashService(
            IMainWindowViewModel acsMainWindowViewModel,
            IMonitorService monitorService,
            IViewService viewService,
            ITelvonexBackgroundService telvonexBackgroundService,
            IDispatcherService dispatcherService,
            Func<ILicenseSplashViewModel> licenseSplashViewModelProvider,
            ITabService tabService)
        {
            this.acsMainWindowViewModel = acsMainWindowViewModel;
            this.monitorService = monitorService;
            this.viewService = viewService;
            this.telvonexBackgroundService = telvonexBackgroundService;
            this.dispatcherService = dispatcherService;
            this.licenseSplashViewModelProvider = licenseSplashViewModelProvider;
            this.tabService = tabService;

            this.isOpenLock = new object();
        }

        public bool IsSplashOpen { get; private set; }

        public void Show()
        {
            Log.Debug("Show license splash");
            // These checks run on the caller's thread, before anything is queued.
            if (this.IsSplashOpen || this.IsNavigatedToLicenseManagement())
            {
                Log.Debug("Unable to show license splash, since it is already opened or license configuration page is already open.");
                return;
            }

            this.dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (this.acsMainWindowViewModel.Window.WindowState == WindowState.Minimized)
                {
                    Log.Debug("Unable to show license splash, since ACS window is not active");
                    // Removing the handler first keeps a single subscription even when Show is
                    // called several times while the window is minimized; removing a handler that
                    // was never added does nothing.
                    this.acsMainWindowViewModel.Window.Activated -= this.OnMainWindowActivated;
                    this.acsMainWindowViewModel.Window.Activated += this.OnMainWindowActivated;
                    return;
                }

                // The main window is searched first. If it has no modal window, each monitor
                // window is searched, and the lambda leaves any dialog it finds in the same
                // variable.
                if (this.TryGetChildDialog(this.acsMainWindowViewModel.Window, out var dialog)
                    || this.monitorService.Windows.Any(w => this.TryGetChildDialog(w, out dialog)))
                {
                    Log.Debug("Unable to show license splash, since ACS has a dialog opened.");
                    dialog.Closed -= this.OnBlockingDialogClosed;
                    dialog.Closed += this.OnBlockingDialogClosed;
                    return;
                }

                lock (this.isOpenLock)
                {
                    if (this.IsSplashOpen)
                    {
                        return;
                    }

                    this.IsSplashOpen = true;
                }

                try
                {
                    // The token is held only while the modal dialog is open and is disposed when
                    // ShowDialog returns or throws.
                    using (this.telvonexBackgroundService.CreateBackgroundVisibilityToken())
                    {
                        Log.Info("Displaying license information splash.");
                        // Blocks until the user closes the splash; a fresh view model is taken
                        // from the provider each time it is shown.
                        this.viewService.ShowDialog<LicenseSplashWindow>(this.acsMainWindowViewModel, this.licenseSplashViewModelProvider());
                    }
                }
                catch (InvalidOperationException exception)
                {
                    // Main window is already closed
                    Log.Info($"Unable to show license information splash, main window may have been previously closed. {exception}");
                }
                finally
                {
                    lock (this.isOpenLock)
                    {
                        // Cleared whatever happened, so a failed showing does not keep later calls
                        // out.
                        this.IsSplashOpen = false;
                    }
                }
            });
        }

        private bool IsNavigatedToLicenseManagement()
        {
            // Null when no configuration tab exists, in which case the method returns false.
            var isLicenseConfigurationTabNavigatedTo = (this.tabService.Tabs.FirstOrDefault(t => t is ConfigurationTabViewModel) as ConfigurationTabViewModel)?.IsNavigatedTo;

            return isLicenseConfigurationTabNavigatedTo.HasValue &&
                   isLicenseConfigurationTabNavigatedTo.Value &&
                   ((this.tabService.Tabs.FirstOrDefault(t => t is ConfigurationTabViewModel) as ConfigurationTabViewModel)!)
                   .CurrentConfigurationItem.NavigationId == ConfigureItemId.LicenseManagement;
        }

        private void OnMainWindowActivated(object sender, EventArgs e)
        {
            ((Window)sender).Activated -= this.OnMainWindowActivated;
            Log.Debug($"Try open license splash after main window was activated.");

            // The handler removed itself above, so it runs once per subscription. The retry waits
            // half a second on a worker thread, then calls Show, which queues back onto the UI
            // thread.
            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(0.5));

                this.Show();
                return;
            }).CrashOnFaulted();
        }

        private void OnBlockingDialogClosed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= this.OnBlockingDialogClosed;
            Log.Debug($"Try open license splash after blocking dialog was closed.");

            // Show repeats every check, so another open dialog or a minimized window delays the
            // splash again.
            this.Show();
        }

        private bool TryGetChildDialog(Window window, out Window dialog)
        {
            dialog = null;

            // GetValue returns an object, and the is test makes a null or non-bool value count as
            // not modal.
            if (this.showingAsDialogFieldInfo.GetValue(window) is bool
                && (bool)this.showingAsDialogFieldInfo.GetValue(window))
            {
                dialog = window;
                return true;
            }

            // Searches depth-first, checking the window itself before its owned windows: if the
            // main window owns A and A owns a modal B, B is returned.
            foreach (Window child in window.OwnedWindows)
            {
                if (this.TryGetChildDialog(child, out dialog))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
