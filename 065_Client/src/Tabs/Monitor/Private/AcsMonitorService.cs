/*
 * Tracks the tab windows opened on other screens and the drop-area windows offered as targets
 * while dragging. ShowDropAreas opens a DropAreaWindow on each screen that holds neither the main
 * window nor an open monitor, and HideDropAreas closes them again. ShowMonitor marks the model's
 * screen as occupied and shows a TabWindow there. The window's Closing handler undoes that
 * bookkeeping, so the screen becomes a drop target again. The registered hotkey cycles focus
 * through the main window and the open monitors in the order they were opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.Tabs.Monitor.Private.UI;

namespace Client.Tabs.Monitor.Private
{
    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcsOnly]
    class AcsMonitorService : IMonitorService, IHotkeyPlugin
    {
        readonly IMonitorViewService monitorViewService;
        readonly IDispatcherService dispatcherService;
        readonly IScreenService screenService;
        readonly IList<DropAreaWindowModel> dropAreas = new List<DropAreaWindowModel>();
        /// <summary>
        /// Open TabWindows in opening order; SwitchWindowFocus relies on this order to pick the
        /// next window.
        /// </summary>
        readonly IList<Window> monitorWindows = new List<Window>();
        /// <summary>
        /// Models whose Screen counts as taken; a model is added at most once and is removed when
        /// its window closes.
        /// </summary>
        readonly IList<TabWindowModel> occupiedScreens = new List<TabWindowModel>();

        public AcsMonitorService(
            IMonitorViewService monitorViewService,
            IDispatcherService dispatcherService,
            IScreenService screenService)
        {
            this.monitorViewService = monitorViewService;
            this.dispatcherService = dispatcherService;
            this.screenService = screenService;

            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>
            {
                { HotkeyName.SwitchWindowFocus, SwitchWindowFocus },
            };
        }

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }
        public event EventHandler<EventArgs<bool>> ShowingDropAreasChanged;

        public event EventHandler<MonitorEventArgs> MonitorOpened;

        public event EventHandler<MonitorEventArgs> MonitorClosed;

        /// <summary>
        /// Both lists are returned as copies made by ToList, so callers can iterate them while
        /// windows open or close.
        /// </summary>
        public IReadOnlyList<Window> Windows => monitorWindows.ToList();

        public IReadOnlyList<TabWindowModel> Monitors => occupiedScreens.ToList();

        #region Public members

        public void ShowDropAreas()
        {
            foreach (Screen screen in GetDropScreens())
            {
                DropAreaWindowModel dropAreaWindowModel = new DropAreaWindowModel();
                dropAreas.Add(dropAreaWindowModel);
                monitorViewService.Show<DropAreaWindow>(dropAreaWindowModel, screen);
            }
            ShowingDropAreasChanged?.Invoke(this, new EventArgs<bool>(true));
        }

        public void HideDropAreas()
        {
            foreach (DropAreaWindowModel dropAreaWindowModel in dropAreas)
            {
                // Each drop window is closed through its model's CloseCommand, and the list is
                // then emptied so the next ShowDropAreas starts fresh.
                dropAreaWindowModel.CloseCommand.Execute(true);
            }
            dropAreas.Clear();
            ShowingDropAreasChanged?.Invoke(this, new EventArgs<bool>(false));
        }

        public void ShowMonitor(TabWindowModel model)
        {
            // The screen is marked occupied before the window is shown, so GetDropScreens excludes
            // it from then on.
            AddOccupiedScreen(model);
            TabWindow window = monitorViewService.Show<TabWindow>(model, model.Screen);
            // This subscription is what later removes the window from monitorWindows and frees its
            // screen.
            window.Closing += WindowOnClosing;
            monitorWindows.Add(window);
            MonitorOpened?.Invoke(this, new MonitorEventArgs(window));
        }

        #endregion

        #region Private members

        private void AddOccupiedScreen(TabWindowModel monitor)
        {
            if (occupiedScreens.Contains(monitor) == false)
            {
                occupiedScreens.Add(monitor);
            }
        }

        private void RemoveOccupiedScreen(TabWindowModel monitor)
        {
            occupiedScreens.Remove(monitor);
        }

        /// <summary>
        /// Example: with screens A, B and C, the main window on A and a monitor on C, only B gets a
        /// drop area.
        /// </summary>
        private IEnumerable<Screen> GetDropScreens()
        {
            Screen currentScreen = screenService.FromApplicationWindow();
            // Without a main window there is no reference screen, so no drop areas are offered.
            if (currentScreen is null)
            {
                return new List<Screen>();
            }

            // Please do not remove Evaluate, since it will fail on all subsequent calls to GetDropScreens
            // Icons will never be shown on any projected screen
            List<Screen> notAllowedScreens = new List<Screen> { currentScreen };
            notAllowedScreens.AddRange(occupiedScreens.Select(m => m.Screen));
            return screenService.Screens.Where(s => !notAllowedScreens.Contains(o => s.DeviceName == o.DeviceName)).Evaluate();
        }

        /// <summary>
        /// Switching so that the open monitors will cycle, showing the main one in the middle.
        /// </summary>
        private bool SwitchWindowFocus(object o)
        {
            // BeginDispatchOnUIThread makes it possible to press several times.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // index ends as the active monitor's position, or as Count when no monitor is
                // active.
                int index = 0;
                Window window = null;
                foreach (Window monitorWindow in monitorWindows)
                {
                    if (monitorWindow.IsActive)
                    {
                        window = monitorWindow;
                        break;
                    }

                    index++;
                }

                // Trace with three monitors: if monitor 0 or 1 is active, the next monitor is
                // activated; if monitor 2, the last, is active, the main window is activated. If
                // no monitor is active, as when the main window has focus, monitor 0 is activated.
                // With no monitors at all, the main window is activated. The cycle is main, 0, 1,
                // 2, main.
                if (window != null && index == monitorWindows.Count - 1 || window == null && monitorWindows.Any() == false)
                {
                    System.Windows.Application.Current.MainWindow.Activate();
                }
                else if (window != null)
                {
                    index++;
                    monitorWindows[index].Activate();
                }
                else
                {
                    monitorWindows[0].Activate();
                }
            });
            // Returns true at once; the switch itself runs later on the UI thread.
            return true;
        }

        /// <summary>
        /// Removes and unsubscribes the window and raises MonitorClosed, then frees the screen when
        /// the DataContext is a TabWindowModel.
        /// </summary>
        private void WindowOnClosing(object sender, CancelEventArgs e)
        {
            if (sender is not TabWindow window)
            {
                return;
            }
            monitorWindows.Remove(window);
            window.Closing -= WindowOnClosing;
            MonitorClosed?.Invoke(this, new MonitorEventArgs(window));
            if (window.DataContext is not TabWindowModel tabWindow)
            {
                return;
            }
            RemoveOccupiedScreen(tabWindow);
        }

        #endregion
    }
}
