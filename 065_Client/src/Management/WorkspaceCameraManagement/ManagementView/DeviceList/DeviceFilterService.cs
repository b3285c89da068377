/*
 * Picks device view models for bulk operations by network status, maintenance status and API mode.
 * Every query goes through GetDevicesMatching, which admits devices in maintenance whatever their
 * network status; the other methods then narrow to Vapix mode, maintenance-free devices or a
 * caller's predicate and return new lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    [SingleInstance]
    public class DeviceFilterService : IDeviceFilterService
    {

        public IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices)
        {
            // Devices in maintenance pass here even when not connected, because GetDevicesMatching
            // admits them.
            return GetDevicesMatching(devices, NetworkStatus.Connected).Where(device => device.ApiMode == ApiModeDto.Vapix).ToList();
        }

        public IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter)
        {
            return GetDevicesMatching(devices, NetworkStatus.Connected).Where(device => device.ApiMode == ApiModeDto.Vapix).Where(filter).ToList();
        }

        public IList<DeviceViewModel> GetConnectableDevices(IEnumerable<DeviceViewModel> devices)
        {
            return GetDevicesMatching(devices, NetworkStatus.Connected).ToList();
        }

        public IList<DeviceViewModel> GetOkVapixDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter)
        {
            // Requiring MaintenanceStatus.None removes the in-maintenance devices that
            // GetDevicesMatching let through, so only connected devices remain.
            return GetDevicesMatching(devices, NetworkStatus.Connected).Where(device => device.MaintenanceStatus == MaintenanceStatus.None)
                .Where(device => device.ApiMode == ApiModeDto.Vapix).Where(filter).ToList();
        }

        public IList<DeviceViewModel> GetDevicesMatching(IEnumerable<DeviceViewModel> devices, params NetworkStatus[] statuses)
        {
            // E.g. with Connected requested, an in-maintenance device that is reconnecting passes,
            // while a disconnected one not in maintenance does not; with no statuses given, only
            // in-maintenance devices are returned.
            return devices.Where(device => device.MaintenanceStatus == MaintenanceStatus.InMaintenance || statuses.Contains(device.NetworkStatus)).ToList();
        }

    }
}
