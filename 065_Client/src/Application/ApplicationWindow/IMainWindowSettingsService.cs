using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow;

/// <summary>
/// Exposes methods and properties to the <see cref="MainWindowSettingsService"/> component.
/// </summary>
public interface IMainWindowSettingsService
{
    /// <summary>
    /// Gets the window state read from settings.
    /// </summary>
    WindowState WindowState { get; }

    /// <summary>
    /// Gets the window location read from settings.
    /// </summary>
    Point Location { get; }

    /// <summary>
    /// Gets the window size read from settings.
    /// </summary>
    Size Size { get; }

    /// <summary>
    /// Save window settings to database.
    /// </summary>
    /// <param name="mainWindowViewModel">The <see cref="IWindowViewModelBase"/> for the main window.</param>
    void SaveSettings(IWindowViewModelBase mainWindowViewModel);

    /// <summary>
    /// Apply configured window settings to main window.
    /// </summary>
    /// <param name="mainWindowViewModel">The <see cref="IWindowViewModelBase"/> for the main window.</param>
    void ApplyConfiguration(IWindowViewModelBase mainWindowViewModel);
}
