namespace Client.Management.Firmware {
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using RemoteApi;
    using RemoteApi.DeviceHandling.Devices;
    using RemoteApi.DeviceHandling.Devices.Metadata.Dtos;

    /// <summary>
    /// Responsible for upgrading firmware on devices.
    /// </summary>
    public interface IUpgradeFirmwareService {
        /// <summary>
        /// Upgrade firmware on device.
        /// </summary>
        /// <param name="devices">Devices to upgrade.</param>
        /// <param name="owner">The owner.</param>
        /// <returns>
        /// The task being executed.
        /// </returns>
        Task ShowUpgradeFirmwareAsync(IList<ManageableDeviceDto> devices, ViewModelBase owner);
    }
}
