/*
 * Chooses the device searcher that matches the discovery method stored in WizardState. Each
 * searcher it creates gets the shared discovery facade and the server selected in the wizard.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Contracts;

	using CA.Core.FeatureToggling;
	using WindowsClientApi.DeviceHandling.DeviceDiscovery;

	public class DeviceSearcherProvider : IDeviceSearcherProvider
	{
		private readonly IAcmDeviceDiscoveryFacade acmDeviceDiscoveryFacade;
		private readonly IDevelopmentFeatures developmentFeatures;

		public DeviceSearcherProvider(
			IAcmDeviceDiscoveryFacade acmDeviceDiscoveryFacade,
			IDevelopmentFeatures developmentFeatures)
		{
			this.acmDeviceDiscoveryFacade = acmDeviceDiscoveryFacade;
			this.developmentFeatures = developmentFeatures;
		}

		/// <summary>
		/// The Default method needs only the selected server id. HttpRange also needs
		/// HttpSearchParameters, which are checked for null before the searcher is built. Any other
		/// DiscoveryMethod value throws the exception returned by Asserter.FailException, so adding
		/// a new method requires a new case here.
		/// </summary>
		public IDeviceSearcher Provide(WizardState wizardState)
		{
			switch (wizardState.DiscoveryMethod)
			{
				case DiscoveryMethod.Default:
					return new DefaultDeviceSearcher(this.acmDeviceDiscoveryFacade, this.developmentFeatures, wizardState.SelectedServerId);
				case DiscoveryMethod.HttpRange:
					Asserter.Requires(
						wizardState.HttpSearchParameters != null,
						"Http Search Parameters must be specified when using HTTP range search");
					return new HttpRangeDeviceSearcher(this.acmDeviceDiscoveryFacade, wizardState.HttpSearchParameters, wizardState.SelectedServerId);
				default:
					throw Asserter.FailException("Unknown discovery method: " + wizardState.DiscoveryMethod);
			}
		}
	}
}
