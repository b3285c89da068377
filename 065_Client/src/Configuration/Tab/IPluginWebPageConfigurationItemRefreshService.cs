/*
 * Contract that refreshes a concurrent observable collection of configuration items, either as a
 * whole or just their icons.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Configuration.Tab
{
    public interface IPluginWebPageConfigurationItemRefreshService
    {
        void Refresh(IConcurrentObservableCollection<IConfigurationItem> configurationItems);
        void RefreshIcons(IConcurrentObservableCollection<IConfigurationItem> configurationItems);
    }
}
