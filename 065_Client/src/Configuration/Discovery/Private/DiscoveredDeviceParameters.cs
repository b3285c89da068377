/*
 * Bundles a discovered device with the concurrent observable collection of device view models. The
 * constructor rejects null for either one through Parameter.RequiresNotNull, and both are exposed
 * as read-only properties.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.ConcurrentCollection;
namespace Client.Configuration.Discovery.Private
{
    internal class DiscoveredDeviceParameters
    {
        public DiscoveredDeviceParameters(DiscoveredDevice device, IConcurrentObservableCollection<IDiscoveredDeviceViewModel> devices)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(devices);

            Device = device;
            Devices = devices;
        }

        public DiscoveredDevice Device { get; }

        public IConcurrentObservableCollection<IDiscoveredDeviceViewModel> Devices { get; }
    }
}
