using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.UI;

namespace Client.Tabs.Monitor;

public interface IScreenService
{
    /// <summary>
    /// Currently available screens.
    /// </summary>
    IList<Screen> Screens { get; }

    /// <summary>
    /// The primary monitor that contains the Windows desktop taskbar.
    /// </summary>
    Screen PrimaryScreen { get; }

    /// <summary>
    /// Returns the screen that most closely intersects the provided Window on the instance
    /// of the operating system when the application was started.
    /// </summary>
    /// <param name="window">A Window that specifies a rectangle which is the area of intersection.</param>
    /// <returns>The screen most closely associated with the provided rectangle or the primary screen if no display is found.</returns>
    Screen FromWindow(Window window);

    /// <summary>
    /// Screen of the main application window.
    /// </summary>
    Screen FromApplicationWindow();

    /// <summary>
    /// Overloads accept a view model, window or visual, so callers need not resolve the window
    /// first.
    /// </summary>
    bool IsOnScreen(IViewModelBase viewModel, Screen screen);

    bool IsOnScreen(Window window, Screen screen);

    bool IsOnScreen(DependencyObject dependencyObject, Screen screen);
}
