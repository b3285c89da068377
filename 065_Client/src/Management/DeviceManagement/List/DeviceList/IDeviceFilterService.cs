namespace Client.Management.DeviceManagement.List.DeviceList;

using System;
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.Devices;

/// <summary>
/// Filters devices based on various criteria.
/// </summary>
public interface IDeviceFilterService
{
    /// <summary>
    /// Gets all connectable vapix or vapix wop devices of collection provided.
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <returns>Connectable vapix or vapix wop devices list.</returns>
    IList<DeviceViewModel> GetConnectableVapixOrVapixWopDevices(IEnumerable<DeviceViewModel> devices);
    /// <summary>
    /// Same as the overload above, but also keeps only the devices for which the filter returns
    /// true.
    /// </summary>
    IList<DeviceViewModel> GetConnectableVapixOrVapixWopDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter);

    /// <summary>
    /// Gets all connectable vapix devices of collection provided.
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <returns>Connectable vapix devices list.</returns>
    IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter);

    /// <summary>
    /// The reachable devices in VAPIX mode.
    /// </summary>
    IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices);

    /// <summary>
    /// The reachable devices, whatever their API mode.
    /// </summary>
    IList<DeviceViewModel> GetConnectableDevices(IEnumerable<DeviceViewModel> devices);

    /// <summary>
    /// Gets all vapix or vapix wop devices with status ok.
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <param name="filter">The filter.</param>
    /// <returns>Vapix or vapix wop Devices with status ok.</returns>
    IList<DeviceViewModel> GetVapixOrVapixWopDevicesWithStatusOK(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter);

    /// <summary>
    /// Gets all onvif devices with status ok and matching filter.
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <param name="filter">The filter.</param>
    /// <returns>Onvif devices with status ok.</returns>
    IList<DeviceViewModel> GetOnvifDevicesWithStatusOK(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter);

    /// <summary>
    /// Gets all vapix, vapix wop or onvif devices with status ok.
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <param name="filter">The filter.</param>
    /// <returns>Vapix, vapix wop or onvif devices with status ok.</returns>
    IList<DeviceViewModel> GetVapixOrVapixWopOrOnvifDevicesWithStatusOK(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter);

    /// <summary>
    /// Gets the devices with supplied statuses.
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <param name="statuses">The statuses.</param>
    /// <returns>Devices with supplied statuses</returns>
    IList<DeviceViewModel> GetDevicesMatching(IEnumerable<DeviceViewModel> devices, params NetworkStatus[] statuses);

    /// <summary>
    /// Gets all connectable vapix or vapix wop or onvif devices of collection provided.
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <returns>Connectable vapix or vapix wop or onvif devices list.</returns>
    IList<DeviceViewModel> GetConnectableVapixOrVapixWopOrOnvifDevices(IEnumerable<DeviceViewModel> devices);
}
