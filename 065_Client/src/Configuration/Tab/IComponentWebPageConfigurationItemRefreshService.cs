namespace Client.Configuration.Tab;

using Telvonex.UI.Mvvm.ConcurrentCollection;

/// <summary>
/// Refreshes component web page items, or only their icons, in a configuration item collection.
/// </summary>
public interface IComponentWebPageConfigurationItemRefreshService
{
    void Refresh(IConcurrentObservableCollection<IConfigurationItem> configurationItems);
    void RefreshIcons(IConcurrentObservableCollection<IConfigurationItem> configurationItems);
}
