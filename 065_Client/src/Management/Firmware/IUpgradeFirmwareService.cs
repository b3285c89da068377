namespace Client.Management.Firmware {
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi;
    using WindowsClientApi.DeviceHandling.Devices;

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
