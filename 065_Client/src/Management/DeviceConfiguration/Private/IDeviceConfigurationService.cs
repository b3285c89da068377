namespace Client.Management.DeviceConfiguration.Private;

using Telvonex.UI.Mvvm;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;

/// <summary>
/// Service for getting and setting device configuration.
/// </summary>
interface IDeviceConfigurationService
{
    /// <summary>
    /// Gets a device configuration.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="device">The device.</param>
    /// <returns>The configuration.</returns>
    Task<Configuration> GetConfigurationAsync(IViewModelBase owner, IdDto device);

    /// <summary>
    /// Gets the configuration from all devices.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="devices">The device to get configuration from.</param>
    /// <returns>The list of configuration and devices.</returns>
    Task<IList<GetDeviceConfigurationResultDto>> GetConfigurationAsync(IViewModelBase owner, IEnumerable<DeviceViewModel> devices);

    /// <summary>
    /// Sets a device configuration.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="devices">The device to set configuration on.</param>
    /// <param name="configuration">The configuration to set.</param>
    Task ApplyConfigurationAsync(IViewModelBase owner, IList<IdDto> devices, SetDeviceConfigurationDto configuration);
}
