/*
 * Converts Windows Forms screen information into the client's Screen objects, each paired with its
 * position in Screen.AllScreens. Screens and PrimaryScreen build new objects on every call.
 * FromWindow and FromApplicationWindow find the monitor holding a WPF window through its native
 * handle. The IsOnScreen overloads compare that monitor with a given Screen by device name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Application = System.Windows.Application;
using Screen = Client.Common.UI.Screen;

namespace Client.Tabs.Monitor.Private
{
    [SingleInstance]
    public class ScreenService : IScreenService
    {
        public IList<Screen> Screens
        {
            get
            {
                List<Screen> screens = new List<Screen>();
                // The index passed in is the screen's position in AllScreens, the same position
                // that GetScreenIndex finds by device name.
                for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                {
                    System.Windows.Forms.Screen windowsFormsScreen = System.Windows.Forms.Screen.AllScreens[i];
                    screens.Add(new Screen(windowsFormsScreen, i));
                }
                return screens;
            }
        }

        public Screen PrimaryScreen
        {
            get
            {
                int index = GetScreenIndex(System.Windows.Forms.Screen.PrimaryScreen);
                return new Screen(System.Windows.Forms.Screen.PrimaryScreen, index);
            }
        }

        public Screen FromWindow(Window window)
        {
            if (window is null)
            {
                // A null window yields a null Screen instead of an exception.
                return null;
            }

            System.Windows.Forms.Screen windowsFormsScreen = GetWindowsFormsScreen(window);
            int index = GetScreenIndex(windowsFormsScreen);
            return new Screen(windowsFormsScreen, GetScreenIndex(windowsFormsScreen));
        }

        public Screen FromApplicationWindow()
        {
            // Returns null when there is no application or no main window yet.
            if (System.Windows.Application.Current is null || System.Windows.Application.Current.MainWindow is null)
            {
                return null;
            }

            System.Windows.Forms.Screen windowsFormsScreen = GetWindowsFormsScreen(System.Windows.Application.Current.MainWindow);
            int index = GetScreenIndex(windowsFormsScreen);
            return new Screen(windowsFormsScreen, index);
        }

        public bool IsOnScreen(IViewModelBase viewModel, Screen screen)
        {
            if (viewModel.View is null)
            {
                // Without a view there is no window to locate, so the result is false.
                Log.Warn("The view model must be connected to a view when this method is called!");
                return false;
            }
            Window window = viewModel.View.FindOwner();
            return window != null && IsOnScreen(window, screen);
        }

        public bool IsOnScreen(Window window, Screen screen)
        {
            System.Windows.Forms.Screen windowsFormsScreen = GetWindowsFormsScreen(window);
            // Screens are matched by DeviceName, not by reference or index.
            return screen.DeviceName == windowsFormsScreen.DeviceName;
        }

        public bool IsOnScreen(DependencyObject dependencyObject, Screen screen)
        {
            Window window = Window.GetWindow(dependencyObject);
            return window != null && IsOnScreen(window, screen);
        }

        private static System.Windows.Forms.Screen GetWindowsFormsScreen(Window window)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(window);
            // Screen.FromHandle picks the monitor that contains the largest part of the window.
            return System.Windows.Forms.Screen.FromHandle(helper.Handle);
        }

        private static int GetScreenIndex(System.Windows.Forms.Screen windowsFormsScreen)
        {
            // Returns the position in AllScreens of the screen with the same DeviceName.
            return System.Windows.Forms.Screen.AllScreens.IndexOf(screen => screen.DeviceName == windowsFormsScreen.DeviceName);
        }
    }
}
