/*
 * Row view model for one device on the ready-to-install page. Each property reads the address, MAC
 * or model from the wrapped device every time it is called.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.ReadyToInstall
{
	using Telvonex.UI.Mvvm;

	public class InstallDeviceViewModel : ViewModelBase
	{
		private readonly DiscoveredDevice discoveredDevice;

		public InstallDeviceViewModel(DiscoveredDevice discoveredDevice)
		{
			this.discoveredDevice = discoveredDevice;
		}

		public DisplayAddress DisplayAddress => this.discoveredDevice.DisplayAddress;

		public string MacAddress => this.discoveredDevice.MacAddress;

		public string Model => this.discoveredDevice.Model;
	}
}
