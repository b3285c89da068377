using Telvonex.UI.Mvvm;

namespace Client.Tabs.Main;

/// <summary>
/// The content of the main window once a server is connected: the tab navigation with its panels.
/// </summary>
public interface IMainTabViewModel : IViewModelBase
{
    ITabNavigationViewModel TabNavigationViewModel { get; }
}
