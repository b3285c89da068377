namespace Client.Tabs.Monitor.Private
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows;

    using Client.Application.Hotkey;
    using Client.Application.Hotkey.Settings;
    using Client.Common.UI.UIHelpers;
    using Client.LiveView.WorkspaceLiveView.Monitor;
    using IMonitorService = Client.Tabs.Monitor.IMonitorService;
    using IScreenService = Client.Tabs.Monitor.IScreenService;
    using Client.Tabs.Monitor.Private.UI;

    using JetBrains.Annotations;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    /// One instance for the whole app. It tracks drop-area windows, tab windows on other monitors
    /// and the screens those windows take up.
    /// </summary>
    [SingleInstance]
    internal class MonitorService : IMonitorService, IHotkeyPlugin
    {
        private readonly IDispatcherService dispatcherService;

        private readonly IDpiService dpiService;

        private readonly IScreenService screenService;

        [NotNull]
        private readonly IList<DropAreaWindowModel> dropAreas = new List<DropAreaWindowModel>();

        [NotNull]
        private readonly IList<Window> monitorWindows = new List<Window>();

        /// <summary>
        /// Screens already used by tab windows; they are left out of the drop-area targets.
        /// </summary>
        [NotNull]
        private readonly IList<TabWindowModel> occopiedScreens = new List<TabWindowModel>();

        public MonitorService([NotNull] IDispatcherService dispatcherService, [NotNull] IDpiService dpiService, [NotNull] IScreenService screenService)
        {
            this.dispatcherService = dispatcherService;
            this.dpiService = dpiService;
            this.screenService = screenService;

            this.Hotkeys = new Dictionary<HotkeyName, Action<object>>
                           {
                               { HotkeyName.SwitchWindowFocus, this.SwitchWindowFocus }
                           };
        }

        public IReadOnlyList<TabWindowModel> Monitors
        {
            get
            {
                // Hands out a copy, so callers can't change the list of used screens.
                return this.occopiedScreens.ToList();
            }
        }

        public IDictionary<HotkeyName, Action<object>> Hotkeys { get; }

        /// <summary>
        /// Opens one drop-area window on every screen that has neither the main window nor a tab
        /// window.
        /// </summary>
        public void ShowDropAreas()
        {
            var screens = this.GetDropScreens();
            foreach (var screen in screens)
            {
                var model = new DropAreaWindowModel();
                this.dropAreas.Add(model);
                var window = new DropAreaWindow { DataContext = model };
                this.SetWindowBounds(window, screen.Bounds);
                model.CloseCommand = new RelayCommand(window.Close);
                window.Show();
            }
        }

        public void HideDropAreas()
        {
            foreach (var dropArea in this.dropAreas)
            {
                // Each CloseCommand was bound to its window's Close in ShowDropAreas.
                dropArea.CloseCommand.Execute(true);
            }

            this.dropAreas.Clear();
        }

        public void AddOccopiedScreen(TabWindowModel monitor)
        {
            this.occopiedScreens.Add(monitor);
        }

        public void RemoveOccopiedScreen(TabWindowModel monitor)
        {
            this.occopiedScreens.Remove(monitor);
        }

        /// <summary>
        /// The screen is marked as used before the window is shown, so drop areas opened later
        /// leave it out.
        /// </summary>
        public void ShowMonitor(TabWindowModel model)
        {
            this.AddOccopiedScreen(model);

            var window = new TabWindow { DataContext = model };
            // The Closing handler removes the window and frees its screen again.
            window.Closing += this.WindowOnClosing;
            this.SetWindowBounds(window, model.Screen.Bounds);
            model.CloseCommand = new RelayCommand(window.Close);

            this.monitorWindows.Add(window);

            window.Show();

            MonitorOpened?.Invoke(this, new MonitorEventArgs(window));
        }

        /// <summary>
        /// Screen bounds are in device pixels and WPF uses device-independent units, so each value
        /// is divided by the DPI scale. For example, at a scale of 1.5, a left of 1920 becomes
        /// 1280.
        /// </summary>
        private void SetWindowBounds([NotNull] Window window, [NotNull] Rectangle bounds)
        {
            var dpi = this.dpiService.GetDpi();
            window.Left = bounds.Left / dpi.Width;
            window.Top = bounds.Top / dpi.Height;
            window.Width = bounds.Width / dpi.Width;
            window.Height = bounds.Height / dpi.Height;
        }

        [NotNull]
        private IEnumerable<Screen> GetDropScreens()
        {
            var applicationScreen = this.screenService.FromApplicationWindow();
            if (applicationScreen == null)
            {
                // If the application's screen is unknown, no drop areas are shown at all.
                return new List<Screen>();
            }

            var notAllowedScreens = new List<Screen> { applicationScreen };
            notAllowedScreens.AddRange(this.occopiedScreens.Select(m => m.Screen));

            // Screens are compared by device name, not by reference.
            return this.screenService.Screens.Where(
                s => !notAllowedScreens.Contains(
                    o =>
                        s.DeviceName == o.DeviceName)).Evaluate();
        }

        /// <summary>
        /// Hotkey handler that moves focus one step around the cycle: main window, then each tab
        /// window in the order it was opened, then back to the main window. It runs on the UI
        /// thread.
        /// </summary>
        private void SwitchWindowFocus(object o)
        {
            this.dispatcherService.BeginDispatchOnUIThread(
                () =>
                {
                    var index = 0;
                    Window activeWindow = null;
                    foreach (var monitorWindow in this.monitorWindows)
                    {
                        if (monitorWindow.IsActive)
                        {
                            activeWindow = monitorWindow;
                            break;
                        }

                        index++;
                    }

                    // When the last tab window is active, focus goes back to the main window.
                    if (activeWindow != null && index == this.monitorWindows.Count - 1)
                    {
                        System.Windows.Application.Current.MainWindow.Activate();
                    }
                    else if (activeWindow != null)
                    {
                        index++;
                        this.monitorWindows[index].Activate();
                    }
                    else if (this.monitorWindows.Any())
                    {
                        // With no tab window active, such as when the main window has focus, the
                        // first tab window is activated.
                        this.monitorWindows[0].Activate();
                    }
                    else
                    {
                        System.Windows.Application.Current.MainWindow.Activate();
                    }
                });
        }

        private void WindowOnClosing(object sender, CancelEventArgs e)
        {
            var window = sender as TabWindow;
            if (window == null)
            {
                return;
            }

            this.monitorWindows.Remove(window);
            // The handler is unhooked so the closed window isn't held by this service.
            window.Closing -= this.WindowOnClosing;

            MonitorClosed?.Invoke(this, new MonitorEventArgs(window));

            var model = window.DataContext as TabWindowModel;
            if (model == null)
            {
                return;
            }

            this.RemoveOccopiedScreen(model);
        }

        public event EventHandler<MonitorEventArgs> MonitorOpened;

        public event EventHandler<MonitorEventArgs> MonitorClosed;
    }
}
