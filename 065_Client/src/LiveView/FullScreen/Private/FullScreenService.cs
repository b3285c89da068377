/*
 * Puts the application's main window into borderless full screen over the whole monitor it is on,
 * and restores it afterwards. OpenFullScreen and CloseFullScreen each check IsFullScreenMode and
 * flip it, so repeated calls do nothing. Opening stores the window's previous position and size in
 * device pixels in savedPosition and savedSize, then places the window with Win32 SetWindowPos.
 * Closing restores those values. The hotkey and ToggleFullScreen act only in the LiveView,
 * Recordings and Log workspaces. Opening raises FullScreenOpened after the window is moved, while
 * closing raises FullScreenClosed before the window is restored.
 */
namespace Client.LiveView.FullScreen.Private
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using global::Client.Application.Hotkey;
    using global::Client.Application.Hotkey.Settings;
    using global::Client.Application.Workspace;
    using global::Client.Common.RenderWindow;
    using global::Client.Common.UI;
    using global::Client.LiveView.Views.Data;
    using global::Client.LiveView.WorkspaceLiveView.Navigation;

    using Telvonex.Core.DependencyInjection;

    /// <summary>
    /// user32 imports and constants used for window placement and redraw control.
    /// </summary>
    internal static class NativeMethods
    {
        public static uint SWP_NOOWNERZORDER = 0x200;
        public static uint SWP_SHOWWINDOW = 0x0040;
        internal const uint WM_SETREDRAW = 0x0B;

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y,
                                                 int cx, int cy, uint wFlags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }

    [SingleInstance]
    public class FullScreenService : IFullScreenService, IHotkeyPlugin
    {
        /// <summary>
        /// Shows the window without changing the z-order of its owner.
        /// </summary>
        private static readonly uint Flags = NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_SHOWWINDOW;

        private readonly ISelectedWorkspaceService selectedWorkspaceService;

        private readonly INavigationService navigationService;

        private Size savedSize;

        private Point savedPosition;

        private System.Windows.Forms.Screen mainWindowScreen;

        public FullScreenService(CA.Core.ApplicationSettings.IProductInformation productInformation, ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;

            // navigationService is resolved only for the older client structure with the Camera
            // product. OpenInFullScreen uses it, so that method needs this configuration.
            if (!CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure && productInformation.TelvonexProduct == CA.Core.TelvonexProduct.Camera)
            {
                this.navigationService = Telvonex.DependencyInjection.ServiceResolver.Resolve<INavigationService>();
            }

            // The hotkey toggles full screen and returns whether full screen is allowed in the
            // selected workspace, which the caller can read as handled. Only the workspace start
            // binds it: the tab start's full screen is MainWindowFullScreenService's.
            this.Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
            if (!CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure)
            {
                this.Hotkeys.Add(HotkeyName.FullScreenToggle, o => { this.ToggleFullScreen(); return this.IsFullScreenAllowed; });
            }
        }

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        public bool IsFullScreenMode { get; private set; }

        public event EventHandler<EventArgs> FullScreenOpened;

        public event EventHandler<EventArgs> FullScreenClosed;

        private static Window MainWindow
        {
            get { return Application.Current.MainWindow; }
        }

        /// <summary>
        /// True only when the selected workspace is LiveView, Recordings or Log.
        /// </summary>
        private bool IsFullScreenAllowed
        {
            get
            {
                return this.selectedWorkspaceService.SelectedWorkspaceByIdentifier == WorkspaceIdentifier.LiveView
                    || this.selectedWorkspaceService.SelectedWorkspaceByIdentifier == WorkspaceIdentifier.Recordings
                    || this.selectedWorkspaceService.SelectedWorkspaceByIdentifier == WorkspaceIdentifier.Log;
            }
        }

        public void OpenFullScreen()
        {
            if (this.IsFullScreenMode)
            {
                return;
            }

            // The flag is set before the window work starts.
            this.IsFullScreenMode = true;
            this.OpenFullScreenInternal();
            this.OnOpenFullScreen();
        }

        public void CloseFullScreen()
        {
            if (!this.IsFullScreenMode)
            {
                return;
            }

            this.IsFullScreenMode = false;
            // Listeners are told full screen has closed while the window still fills the monitor.
            // The restore happens afterwards.
            this.OnCloseFullScreen();
            this.CloseFullScreenInternal();
            // Gives focus back to the restored main window.
            MainWindow.Activate();
        }

        public void OpenInFullScreen(LayoutItem layoutItem)
        {
            // Selects LiveView first, so the navigation happens in that workspace and full screen
            // is allowed there.
            this.selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.LiveView);
            this.navigationService.Navigate(layoutItem);
            this.OpenFullScreen();
        }

        public void ToggleFullScreen()
        {
            if (!this.IsFullScreenAllowed)
            {
                return;
            }

            if (this.IsFullScreenMode)
            {
                this.CloseFullScreen();
            }
            else
            {
                this.OpenFullScreen();
            }
        }

        protected void OnOpenFullScreen()
        {
            this.RaiseEvent(this.FullScreenOpened, EventArgs.Empty);
        }

        protected void OnCloseFullScreen()
        {
            this.RaiseEvent(this.FullScreenClosed, EventArgs.Empty);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Offsets apply only to a maximized window and are the gap between the working area and
        /// the monitor bounds. For example, with a 40 px taskbar at the top, WorkingArea.Y is 40
        /// and Bounds.Y is 0, which gives offsetY = 40. This call also refreshes mainWindowScreen.
        /// </summary>
        private void GetOffset(out int offsetX, out int offsetY)
        {
            var hProcess = new WindowInteropHelper(MainWindow).Handle;

            this.mainWindowScreen = System.Windows.Forms.Screen.FromHandle(hProcess);

            if (MainWindow.WindowState == WindowState.Maximized)
            {
                offsetX = this.mainWindowScreen.WorkingArea.X - this.mainWindowScreen.Bounds.X;
                offsetY = this.mainWindowScreen.WorkingArea.Y - this.mainWindowScreen.Bounds.Y;
            }
            else
            {
                offsetX = 0;
                offsetY = 0;
            }
        }
        private void OpenFullScreenInternal()
        {
            var hProcess = new WindowInteropHelper(MainWindow).Handle;
            // WM_SETREDRAW with a zero wParam turns off redrawing of the main window while it is
            // repositioned.
            NativeMethods.SendMessage(hProcess, NativeMethods.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

            this.mainWindowScreen = System.Windows.Forms.Screen.FromHandle(hProcess);

            // WPF Left, Top and sizes are in device-independent units, so they are scaled to the
            // device pixels SetWindowPos uses. At 150% scaling, Left = 100 becomes 150.
            var dpi = MainWindow.GetDpi();
            var screenWorkingPosition = new Point(this.mainWindowScreen.Bounds.X, this.mainWindowScreen.Bounds.Y);
            var screenWorkingSize = new Size(this.mainWindowScreen.Bounds.Width, this.mainWindowScreen.Bounds.Height);

            // A maximized window is saved as the monitor's bounds origin with its working-area
            // size. A normal window keeps its own scaled position and size.
            if (MainWindow.WindowState == WindowState.Maximized)
            {
                this.savedPosition = screenWorkingPosition;
                this.savedSize = new Size(this.mainWindowScreen.WorkingArea.Width, this.mainWindowScreen.WorkingArea.Height);
            }
            else
            {
                this.savedPosition = new Point(MainWindow.Left * dpi.Width, MainWindow.Top * dpi.Height);
                this.savedSize = new Size(MainWindow.ActualWidth * dpi.Width, MainWindow.ActualHeight * dpi.Height);
            }

            var chromedWindow = MainWindow as ChromeWindow;
            if (chromedWindow != null)
            {
                chromedWindow.ShowBorders = false;
            }

            // The window is sized to the full monitor Bounds, not the working area, so it also
            // covers the taskbar region.
            var hWnd = new WindowInteropHelper(MainWindow).Handle;
            NativeMethods.SetWindowPos(hWnd, new IntPtr(-2),               // HWND_NOTOPMOST
                (int)screenWorkingPosition.X, (int)screenWorkingPosition.Y,   // Left Top
                (int)screenWorkingSize.Width, (int)screenWorkingSize.Height,  // Width Height Screen monitor
                Flags);
            // Blocks user resizing while in full screen. CloseFullScreenInternal switches it back
            // on.
            MainWindow.ResizeMode = ResizeMode.NoResize;
        }

        private void CloseFullScreenInternal()
        {
            MainWindow.ResizeMode = ResizeMode.CanResize;
            var chromedWindow = MainWindow as ChromeWindow;
            if (chromedWindow != null)
            {
                chromedWindow.ShowBorders = true;
            }

            var hWnd = new WindowInteropHelper(MainWindow).Handle;
            int offsetX;
            int offsetY;
            this.GetOffset(out offsetX, out offsetY);

            // A window that is still maximized gets zero border thickness before it is restored.
            if (MainWindow.WindowState == WindowState.Maximized)
            {
                MainWindow.BorderThickness = new Thickness(0, 0, 0, 0);
            }

            // Restores the saved placement, shifted by the working-area offset when the window is
            // maximized.
            NativeMethods.SetWindowPos(hWnd, new IntPtr(-2),
                (int)this.savedPosition.X + offsetX, (int)this.savedPosition.Y + offsetY,
                (int)this.savedSize.Width, (int)this.savedSize.Height,
                Flags);
        }
    }
}
