/*
 * Exposes the monitors reported by System.Windows.Forms.Screen as the app's Screen objects, each
 * tagged with its position in Screen.AllScreens. Lookups go through a window's native handle, and
 * screens are matched by DeviceName rather than by reference. Each call builds new Screen objects,
 * so the results are snapshots and will not follow later monitor changes.
 */
namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    using System.Collections.Generic;
    using System.Windows;
    using global::Client.Common.UI;
    using global::Client.LiveView.WorkspaceLiveView.Monitor;
    using Window = System.Windows.Window;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    [SingleInstance]
    public class ScreenService : IScreenService
    {
        public IList<Screen> Screens
        {
            get
            {
                var eyeScreens = new List<Screen>();
                // The index i is the monitor's position in AllScreens, the same value
                // GetScreenIndex finds for it.
                for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                {
                    var screen = System.Windows.Forms.Screen.AllScreens[i];
                    eyeScreens.Add(new Screen(screen, i));
                }

                return eyeScreens;
            }
        }

        public Screen PrimaryScreen
        {
            get
            {
                var screenIndex = GetScreenIndex(System.Windows.Forms.Screen.PrimaryScreen);
                return new Screen(System.Windows.Forms.Screen.PrimaryScreen, screenIndex);
            }
        }

        public Screen FromWindow(Window window)
        {
            if (window == null)
            {
                // A null window gives a null result instead of a screen.
                return null;
            }

            var screen = GetWindowsFormsScreen(window);
            var screenIndex = GetScreenIndex(screen);
            return new Screen(screen, screenIndex);
        }

        public Screen FromApplicationWindow()
        {
            // Returns null when there is no application or no main window yet.
            if (Application.Current == null || Application.Current.MainWindow == null)
            {
                return null;
            }

            var screen = GetWindowsFormsScreen(Application.Current.MainWindow);
            var screenIndex = GetScreenIndex(screen);
            return new Screen(screen, screenIndex);
        }

        public bool IsOnScreen(IViewModelBase viewModel, Screen screen)
        {
            // The view model must already be attached to a view. Otherwise the method logs a
            // warning and returns false.
            if (viewModel.View == null)
            {
                Log.Warn("The view model must be connected to a view when this method is called!");
                return false;
            }
            var viewModelWindow = viewModel.View.FindOwner();
            // Returns false if the view has no owning window.
            return viewModelWindow != null && IsOnScreen(viewModelWindow, screen);
        }

        public bool IsOnScreen(Window window, Screen screen)
        {
            var otherScreen = GetWindowsFormsScreen(window);
            // Matches by DeviceName because each lookup creates a new Screen object.
            return screen.DeviceName == otherScreen.DeviceName;
        }

        public bool IsOnScreen(DependencyObject dependencyObject, Screen screen)
        {
            var window = Window.GetWindow(dependencyObject);
            // Returns false for an element that is not in any window.
            return window != null && IsOnScreen(window, screen);
        }

        private static System.Windows.Forms.Screen GetWindowsFormsScreen(Window window)
        {
            var interopHelper = new System.Windows.Interop.WindowInteropHelper(window);
            // WinForms picks the monitor that holds the largest part of the window.
            return System.Windows.Forms.Screen.FromHandle(interopHelper.Handle);
        }

        private static int GetScreenIndex(System.Windows.Forms.Screen windowsFormsScreen)
        {
            var screens = System.Windows.Forms.Screen.AllScreens;
            // Finds the monitor by matching its DeviceName.
            return screens.IndexOf(screen => screen.DeviceName == windowsFormsScreen.DeviceName);
        }
    }
}
