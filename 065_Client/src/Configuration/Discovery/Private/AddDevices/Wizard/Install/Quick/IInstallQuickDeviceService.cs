using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install.Quick
{
    /// <summary>
    /// Installs the wizard's cameras and other devices with the quick configuration.
    /// </summary>
    internal interface IInstallQuickDeviceService
    {
        Task<InstallationResult> InstallCamerasAsync(ServerId serverId, IReadOnlyList<IDiscoveredDeviceViewModel> cameras, CancellationToken ct);

        Task<IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(IReadOnlyList<IDiscoveredDeviceViewModel> devices, CancellationToken ct);
    }
}
