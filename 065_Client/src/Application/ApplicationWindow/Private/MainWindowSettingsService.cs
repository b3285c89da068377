using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Configuration.Application.Settings;

namespace Client.Application.ApplicationWindow.Private;

/// <summary>
/// Keeps the main window's place, size and state in the user settings
/// (Settings.MainWindowConfiguration); they are written to disk with the
/// application settings.
/// </summary>
public class MainWindowSettingsService : IMainWindowSettingsService
{
    public WindowState WindowState => Client.Properties.Settings.Default.MainWindowConfiguration?.State ?? WindowState.Normal;

    public Point Location => Client.Properties.Settings.Default.MainWindowConfiguration?.Location ?? new Point();

    public Size Size => Client.Properties.Settings.Default.MainWindowConfiguration?.Size ?? Size.Empty;

    /// <summary>
    /// A view model without a shown window keeps the stored configuration.
    /// </summary>
    public void SaveSettings(IWindowViewModelBase mainWindowViewModel)
    {
        Client.Properties.Settings.Default.MainWindowConfiguration =
            WindowConfiguration.GetFromWindow(FindWindow(mainWindowViewModel)) ?? Client.Properties.Settings.Default.MainWindowConfiguration;
    }

    public void ApplyConfiguration(IWindowViewModelBase mainWindowViewModel)
    {
        WindowConfiguration.SetToWindow(FindWindow(mainWindowViewModel), Client.Properties.Settings.Default.MainWindowConfiguration);
    }

    private static Window FindWindow(IWindowViewModelBase mainWindowViewModel)
    {
        return mainWindowViewModel is ViewModelBase { View: not null } viewModel ? viewModel.View.FindOwner() : null;
    }
}
