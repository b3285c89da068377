using System;
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    /// <summary>
    /// A service that retrieves filtered devices.
    /// </summary>
    /// <remarks>
    /// &lt;para&gt;&lt;see name="GetConnectableVapixDevices"/>&lt;/para&gt;
    /// &lt;para&gt;&lt;see name="GetOkVapixDevices"/>&lt;/para&gt;
    /// &lt;para&gt;&lt;see name="GetDevicesMatching"/>&lt;/para&gt;
    /// </remarks>
    public interface IDeviceFilterService
    {
        /// <summary>
        /// Gets all the devices that has OK status and uses VAPIX and are different from the currently connected to Server.
        /// </summary>
        IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices);

        /// <summary>
        /// Gets all the devices that are not connected to the application, are not currently connected to the server,
        /// have an OK status and uses VAPIX and are different from the currently connected to Server.
        /// </summary>
        IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter);

        /// <summary>
        /// Gets all the devices that are not connected to the application, are not currently connected to the server, and have an OK status.
        /// </summary>
        IList<DeviceViewModel> GetConnectableDevices(IEnumerable<DeviceViewModel> devices);

        /// <summary>
        /// Gets all the devices that are not connected to the application, are not currently connected to the server,
        /// have an OK status and uses VAPIX and are different from the currently connected to Server.
        /// </summary>
        IList<DeviceViewModel> GetOkVapixDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter);

        /// <summary>
        /// Gets all the devices that have a matching status.
        /// </summary>
        /// <param name="devices"> The devices from which to search a matching status.</param>
        /// <param name="statuses"> The statuses to search for. If this parameter is null or empty then nothing is returned.</param>
        /// <returns>A list with matching devices or an empty list if nothing with a matching status is found.</returns>
        IList<DeviceViewModel> GetDevicesMatching(IEnumerable<DeviceViewModel> devices, params NetworkStatus[] statuses);
    }
}
