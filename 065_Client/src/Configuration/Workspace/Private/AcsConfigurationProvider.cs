/*
 * Builds the list of configuration tabs in a fixed order: general, then servers, then system. The
 * collection is filled once in the constructor and never changed afterwards.
 */
using Client.Configuration.Tab;
using System.Collections.ObjectModel;
using CA.Core.FeatureToggling;
using Client.Configuration.GeneralTab;
using Client.Configuration.Servers;
using Client.Configuration.SystemTab;

namespace Client.Configuration.Workspace.Private
{
	internal class AcsConfigurationProvider : IConfigurationProvider
	{
		private readonly ObservableCollection<IConfigurationItem> configurationItems;

		public AcsConfigurationProvider(IGeneralControlViewModel generalControlViewModel, ISystemControlViewModel systemControlViewModel, IServersControlViewModel serversControlViewModel, IDevelopmentFeatures developmentFeatures)
		{
			configurationItems = new ObservableCollection<IConfigurationItem>();
			configurationItems.Add(generalControlViewModel);
			// With ServerManagement off, the servers tab is left out and the collection holds two
			// items, general then system.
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
