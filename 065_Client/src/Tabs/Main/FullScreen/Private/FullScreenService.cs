/*
 * Single-instance service that switches the application's main window between its normal placement
 * and a borderless window covering the whole monitor it is on. Switching happens through the
 * public methods or the FullScreenToggle hotkey. Opening saves the window's rectangle in pixels,
 * hides ChromeWindow borders and moves the window to the monitor bounds through SetWindowPos.
 * Closing restores resizing and borders, then moves the window back to the saved rectangle,
 * adjusted by the working-area offset. IsFullScreenMode makes repeated opens or closes no-ops. The
 * saved fields are written only by an open and read by the following close.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.RenderWindow;
using Client.Common.UI;
using Client.Tabs.FullScreen;

namespace Client.Tabs.Main.FullScreen.Private
{
    [SingleInstance]
    public class FullScreenService : IFullScreenService, IHotkeyPlugin
    {
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Combines the two SetWindowPos flags once, when the type is initialized.
        /// </summary>
        private static readonly uint Flags = NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_SHOWWINDOW;
        private System.Windows.Forms.Screen mainWindowScreen;
        /// <summary>
        /// Saved size and position are in physical pixels, written by OpenFullScreenInternal and
        /// read by CloseFullScreenInternal.
        /// </summary>
        private System.Windows.Size savedSize;
        private System.Windows.Point savedPosition;

        public FullScreenService(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
            // The hotkey handler ignores its argument and always reports the key as handled.
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>
            {
                {
                    HotkeyName.FullScreenToggle, o =>
                    {
                        ToggleFullScreen();
                        return true;
                    }
                },
            };
        }

        public event System.EventHandler<System.EventArgs> FullScreenOpened;

        public event System.EventHandler<System.EventArgs> FullScreenClosed;

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        public bool IsFullScreenMode { get; private set; } = false;

        /// <summary>
        /// Read from Application.Current on each access, so it always refers to the current main
        /// window.
        /// </summary>
        private static System.Windows.Window MainWindow => System.Windows.Application.Current.MainWindow;

        public void OpenFullScreen()
        {
            if (IsFullScreenMode)
            {
                return;
            }

            // The flag is set before the window moves, so a nested call during the move returns
            // early.
            IsFullScreenMode = true;

            OpenFullScreenInternal();

            // The opened event fires only after the window has been resized.
            OnOpenFullScreen();
        }

        public void CloseFullScreen()
        {
            if (!IsFullScreenMode)
            {
                return;
            }

            IsFullScreenMode = false;

            // Unlike opening, the closed event fires before the window is restored.
            OnCloseFullScreen();

            CloseFullScreenInternal();
            // Activating the window brings focus back to it after the move.
            MainWindow.Activate();
        }

        public void ToggleFullScreen()
        {
            // Toggling is marshaled to the UI thread because WPF windows may only be touched
            // there. OpenFullScreen and CloseFullScreen do not marshal, so direct callers must
            // already be on the UI thread.
            dispatcherService.DispatchOnUIThread(() =>
            {
                if (IsFullScreenMode)
                {
                    CloseFullScreen();
                }
                else
                {
                    OpenFullScreen();
                }
            });
        }

        protected void OnOpenFullScreen()
        {
            RaiseEvent(FullScreenOpened, EventArgs.Empty);
        }

        protected void OnCloseFullScreen()
        {
            RaiseEvent(FullScreenClosed, EventArgs.Empty);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs)
            where T : EventArgs
        {
            // With no subscribers, the handler is null and nothing is raised.
            eventHandler?.Invoke(this, eventArgs);
        }

        // Gets the window offset in px as we are not using SystemParameters.WorkingArea because it is DPI aware and calculates in wpf units
        private void GetOffset(out int offsetX, out int offsetY)
        {
            var handle = new System.Windows.Interop.WindowInteropHelper(MainWindow).Handle;

            // This also overwrites mainWindowScreen with the monitor that holds the window at
            // close time.
            mainWindowScreen = System.Windows.Forms.Screen.FromHandle(handle);

            // Fixed small black bar off window when going from fullscreen to window - only set offset when we are maximized
            if (MainWindow.WindowState == System.Windows.WindowState.Maximized)
            {
                // The offset is the width or height of the taskbar or other docked bars at the top
                // or left of the monitor. For example, a 40 px taskbar at the top gives
                // WorkingArea.Y = Bounds.Y + 40, so offsetY = 40; a taskbar at the bottom gives 0.
                offsetX = mainWindowScreen.WorkingArea.X - mainWindowScreen.Bounds.X;
                offsetY = mainWindowScreen.WorkingArea.Y - mainWindowScreen.Bounds.Y;
            }
            else
            {
                offsetX = 0;
                offsetY = 0;
            }
        }

        private void OpenFullScreenInternal()
        {
            var handle = new System.Windows.Interop.WindowInteropHelper(MainWindow).Handle;

            // Suppress updates of the window contents (fix issue with secondary display not resizing correctly at the same time as main display)
            NativeMethods.SendMessage(handle, NativeMethods.WM_SETREDRAW, System.IntPtr.Zero, System.IntPtr.Zero);

            mainWindowScreen = System.Windows.Forms.Screen.FromHandle(handle);

            // The values from GetDpi convert WPF units to pixels by multiplication; for example,
            // with a factor of 1.5, Left = 100 becomes 150 px.
            var dpi = MainWindow.GetDpi();

            // Bounds cover the whole monitor, including any taskbar area, in pixels; the window is
            // placed at this rectangle below.
            var position = new System.Windows.Point(mainWindowScreen.Bounds.X, mainWindowScreen.Bounds.Y);
            var size = new System.Windows.Size(mainWindowScreen.Bounds.Width, mainWindowScreen.Bounds.Height);

            if (MainWindow.WindowState == System.Windows.WindowState.Maximized)
            {
                // Save desktop valid client area, this value already compensate for taskbar and multi-screen setups.
                savedPosition = position;
                // For a maximized window, the saved position is the monitor's top-left corner and
                // the saved size is the working-area size. The working-area offset is added back
                // when closing.
                savedSize = new System.Windows.Size(mainWindowScreen.WorkingArea.Width, mainWindowScreen.WorkingArea.Height);
            }
            else
            {
                // Save current size and position (convert to px first)
                savedPosition = new System.Windows.Point(MainWindow.Left * dpi.Width, MainWindow.Top * dpi.Height);
                savedSize = new System.Windows.Size(MainWindow.ActualWidth * dpi.Width, MainWindow.ActualHeight * dpi.Height);
            }

            // Borders are hidden on a ChromeWindow so its content reaches the monitor edges.
            if (MainWindow is ChromeWindow chromeWindow)
            {
                chromeWindow.ShowBorders = false;
            }

            // HWND_NOTOPMOST places the window above non-topmost windows without making it
            // topmost.
            NativeMethods.SetWindowPos(
                new System.Windows.Interop.WindowInteropHelper(MainWindow).Handle,
                NativeMethods.HWND_NOTOPMOST,
                (int)position.X,
                (int)position.Y,
                (int)size.Width,
                (int)size.Height,
                Flags);

            // Resizing is blocked while in full screen so the window cannot be dragged out of the
            // monitor bounds.
            MainWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
        }

        private void CloseFullScreenInternal()
        {
            // Resizing and borders are restored before the move, reversing the steps taken when
            // opening.
            MainWindow.ResizeMode = System.Windows.ResizeMode.CanResize;

            if (MainWindow is ChromeWindow chromeWindow)
            {
                chromeWindow.ShowBorders = true;
            }

            var handle = new System.Windows.Interop.WindowInteropHelper(MainWindow).Handle;

            // The offset depends on the WindowState at close time, which is normally the same as
            // at open time.
            GetOffset(out int offsetX, out int offsetY);

            if (MainWindow.WindowState == System.Windows.WindowState.Maximized)
            {
                // A maximized window gets no border, so none of its edges spill past the working
                // area.
                MainWindow.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);
            }

            // The offset is added to the position only, so a maximized window returns
            // to the working area.
            NativeMethods.SetWindowPos(
                handle,
                NativeMethods.HWND_NOTOPMOST,
                (int)savedPosition.X + offsetX,
                (int)savedPosition.Y + offsetY,
                (int)savedSize.Width,
                (int)savedSize.Height,
                Flags);
        }
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// Win32 message id that turns window redrawing on or off.
        /// </summary>
        internal const uint WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Win32 special handle value for SetWindowPos that places the window at the top of the
        /// non-topmost windows.
        /// </summary>
        internal static System.IntPtr HWND_NOTOPMOST => new System.IntPtr(-2);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern System.IntPtr SetWindowPos(
            System.IntPtr hWnd,
            System.IntPtr hWndInsertAfter,
            int x,
            int y,
            int cx,
            int cy,
            uint wFlags);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern System.IntPtr SendMessage(System.IntPtr hWnd, uint msg, System.IntPtr wParam, System.IntPtr lParam);

        /// <summary>
        /// Win32 SetWindowPos flags: the first keeps owner windows' Z order unchanged and the
        /// second shows the window.
        /// </summary>
        public static uint SWP_NOOWNERZORDER = 0x200;
        public static uint SWP_SHOWWINDOW = 0x0040;
    }
}
