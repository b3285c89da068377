/*
 * Runs device discovery against a single chosen server and hands found devices to the caller
 * through a callback instead of returning a list. The constructor only stores its dependencies,
 * and the search itself runs in DiscoverNewDevicesAsync.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Threading;

	using CA.Core.FeatureToggling;
	using CA.Core.Remoting;
	using WindowsClientApi.Common.ServerManagement;
	using WindowsClientApi.DeviceHandling.DeviceDiscovery;

	public class DefaultDeviceSearcher : IDeviceSearcher
	{
		private readonly IAcmDeviceDiscoveryFacade acmDeviceDiscoveryFacade;
		private readonly IDevelopmentFeatures developmentFeatures;
		private readonly ServerId selectedServerId;

		public DefaultDeviceSearcher(IAcmDeviceDiscoveryFacade acmDeviceDiscoveryFacade, IDevelopmentFeatures developmentFeatures, ServerId selectedServerId)
		{
			this.acmDeviceDiscoveryFacade = acmDeviceDiscoveryFacade;
			this.developmentFeatures = developmentFeatures;
			this.selectedServerId = selectedServerId;
		}

		/// <summary>
		/// The facade's results are wrapped in a RemoteResultsUI whose callback turns each
		/// DiscoveredDeviceDto into a DiscoveredDevice and reports it. The returned task completes
		/// when the facade call does, and ct is passed straight through so the caller can cancel
		/// the search.
		/// </summary>
		public async Task DiscoverNewDevicesAsync(IPartialResult<DiscoveredDevice> partialResult, CancellationToken ct)
		{
			var remoteResults = new RemoteResultsUI<DiscoveredDeviceDto>(
				device => partialResult.Report(new DiscoveredDevice(device)));

			await acmDeviceDiscoveryFacade.DiscoverNewDevicesAsync(
				(ServerIdDto)(Guid)this.selectedServerId,
				remoteResults,
				ct);
		}
	}
}
