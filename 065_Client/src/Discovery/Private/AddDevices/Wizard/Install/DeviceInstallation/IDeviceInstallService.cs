namespace Client.Discovery.Private.AddDevices.Wizard.Install.DeviceInstallation
{
    using WindowsClientApi.DeviceHandling.Devices;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="DeviceInstallService"/>.
    /// </summary>
    internal interface IDeviceInstallService
    {
        Task<System.Collections.Generic.IEnumerable<AddDeviceResultDto>> InstallDevicesAsync(IEnumerable<IDiscoveredDeviceViewModel> devices, System.Threading.CancellationToken ct);
    }
}
