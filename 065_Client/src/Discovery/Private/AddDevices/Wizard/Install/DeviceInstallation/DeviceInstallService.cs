/*
 * Installs discovered devices by turning their view models into install DTOs with Converter and
 * passing them to the injected device facade. It returns the facade's add-device results
 * unchanged.
 */
using CA.Core.Remoting;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ServiceModel;
using Telvonex.ClientCommunication.Servers;

namespace Client.Discovery.Private.AddDevices.Wizard.Install.DeviceInstallation
{
    internal class DeviceInstallService : IDeviceInstallService
    {
        private readonly IDeviceFacade deviceFacade;

        public DeviceInstallService(IDeviceFacade deviceFacade)
        {
            this.deviceFacade = deviceFacade;
        }

        public async Task<System.Collections.Generic.IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(IEnumerable<IDiscoveredDeviceViewModel> devices, System.Threading.CancellationToken ct)
        {
            var deviceToInstallDtos = Converter.ToDeviceToInstallDtos(devices);
            // The cancellation token is passed straight to the facade. This method never checks it
            // itself.
            return await deviceFacade.InstallDevicesAsync(deviceToInstallDtos, ct);
        }
    }
}
