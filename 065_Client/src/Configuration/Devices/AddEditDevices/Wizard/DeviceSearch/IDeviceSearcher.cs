namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core.Threading;

	/// <summary>
	/// Searches the network for devices not added yet, reporting each one as it is found.
	/// </summary>
	public interface IDeviceSearcher
	{
		Task DiscoverNewDevicesAsync(IPartialResult<DiscoveredDevice> partialResult, CancellationToken ct);
	}
}
