/*
 * Builds the list of configuration tabs for this client in a fixed order: customize, then servers,
 * then system. The collection is filled once in the constructor, so changing the feature flag
 * later does not change which tabs are shown.
 */
using Client.Configuration.Tab;
using System.Collections.ObjectModel;
using CA.Core.FeatureToggling;
using Client.Configuration.CustomizeTab;
using Client.Configuration.Servers;
using Client.Configuration.SystemTab;

namespace Client.Configuration.Workspace.Private
{
    internal class AcmConfigurationProvider : IConfigurationProvider
    {
        private readonly ObservableCollection<IConfigurationItem> configurationItems;

        public AcmConfigurationProvider(ISystemControlViewModel systemControlViewModel, IServersControlViewModel serversControlViewModel, ICustomizeControlViewModel customizeControlViewModel,
            IDevelopmentFeatures developmentFeatures)
        {
            configurationItems = new ObservableCollection<IConfigurationItem>();
            configurationItems.Add(customizeControlViewModel);
            // The servers tab appears only when ServerManagement is on; with it off the collection
            // holds two items.
            if (developmentFeatures.ServerManagement)
            {
                configurationItems.Add(serversControlViewModel);
            }
            configurationItems.Add(systemControlViewModel);
        }

        public ObservableCollection<IConfigurationItem> ConfigurationItems
        {
            get { return configurationItems; }
        }
    }
}
