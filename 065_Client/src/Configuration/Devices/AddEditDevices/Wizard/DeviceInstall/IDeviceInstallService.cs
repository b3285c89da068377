namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Threading;

    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// Sets a root password on the devices that have none, then adds the devices to a server.
    /// </summary>
    internal interface IDeviceInstallService
    {
        Task<IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(
            IEnumerable<DiscoveredDevice> devices,
            string newPassword,
            ServerId serverId,
            IProgress<InstallStep> progress,
            CancellationToken ct = default);
    }
}
