/*
 * Picks a display name for a device: its camera name when it has exactly one, otherwise its
 * connection's main address, otherwise it logs an error and returns null.
 */
using System.Linq;
using Telvonex.Core.Logging;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    internal static class DeviceName
    {
        internal static string Get(ManageableDeviceDto device)
        {
            if (device.CameraNames.Count == 1)
            {
                return device.CameraNames.First();
            }

            if (!string.IsNullOrEmpty(device.DeviceConnection.MainAddress))
            {
                return device.DeviceConnection.MainAddress;
            }

            Log.Error("Device has no property that can be used as name!");
            return null;
        }
    }
}
