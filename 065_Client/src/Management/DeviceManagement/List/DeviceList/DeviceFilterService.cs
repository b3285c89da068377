/*
 * Selects subsets of a device view-model list by connectivity, maintenance status and API mode,
 * for callers choosing which devices an action can target. Every public filter starts from
 * GetDevicesMatching with NetworkStatus.Reachable. It then narrows by ApiMode, sometimes also
 * requires MaintenanceStatus Nil, applies the caller's predicate last, and returns a fresh list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList;

[SingleInstance]
public class DeviceFilterService : IDeviceFilterService
{
    /// <summary>
    /// Filter for VAPIX and VAPIX WOP devices that are "connectable"
    /// </summary>
    public IList<DeviceViewModel> GetConnectableVapixOrVapixWopDevices(IEnumerable<DeviceViewModel> devices)
    {
        // Passes an accept-all predicate, so the result is the reachable-or-Note set narrowed to
        // the VAPIX and VAPIX_WOP modes.
        return GetConnectableVapixOrVapixWopDevices(devices, device => true);
    }

    public IList<DeviceViewModel> GetConnectableVapixOrVapixWopDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter)
    {
        return GetDevicesMatching(devices, NetworkStatus.Reachable)
            .Where(device => device.ApiMode is ApiModeDto.VAPIX or ApiModeDto.VAPIX_WOP)
            .Where(filter)
            .ToList();
    }

    /// <summary>
    /// Only ApiMode VAPIX passes here, so a reachable VAPIX_WOP device is dropped.
    /// </summary>
    public IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter)
    {
        return GetDevicesMatching(devices, NetworkStatus.Reachable)
            .Where(device => device.ApiMode is ApiModeDto.VAPIX)
            .Where(filter)
            .ToList();
    }

    /// <summary>
    /// Filter for VAPIX and VAPIX WOP devices that are in good standing and are "connectable"
    /// </summary>
    public IList<DeviceViewModel> GetConnectableVapixDevices(IEnumerable<DeviceViewModel> devices)
    {
        return GetConnectableVapixDevices(devices, device => true);
    }

    public IList<DeviceViewModel> GetConnectableDevices(IEnumerable<DeviceViewModel> devices)
    {
        return GetDevicesMatching(devices, NetworkStatus.Reachable).ToList();
    }

    public IList<DeviceViewModel> GetVapixOrVapixWopDevicesWithStatusOK(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter)
    {
        // The maintenance check demands Nil, so any device that GetDevicesMatching let through
        // only for being Note is removed again, leaving reachable devices with Nil status. For
        // example, an unreachable Note device passes the first step and fails the second.
        return GetDevicesMatching(devices, NetworkStatus.Reachable)
            .Where(device => device.MaintenanceStatus == MaintenanceStatus.Nil)
            .Where(device => device.ApiMode is ApiModeDto.VAPIX or ApiModeDto.VAPIX_WOP)
            .Where(filter)
            .ToList();
    }

    /// <summary>
    /// Filter for ONVIF (not VAPIX) devices that are in good standing
    /// </summary>
    public IList<DeviceViewModel> GetOnvifDevicesWithStatusOK(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter)
    {
        return GetDevicesMatching(devices, NetworkStatus.Reachable)
            .Where(device => device.MaintenanceStatus == MaintenanceStatus.Nil)
            .Where(device => device.ApiMode is ApiModeDto.ONVIF)
            .Where(filter)
            .ToList();
    }

    /// <summary>
    /// Filter for VAPIX, VAPIX WOP and ONVIF devices that are in good standing
    /// </summary>
    public IList<DeviceViewModel> GetVapixOrVapixWopOrOnvifDevicesWithStatusOK(IEnumerable<DeviceViewModel> devices, Func<DeviceViewModel, bool> filter)
    {
        return GetDevicesMatching(devices, NetworkStatus.Reachable)
            .Where(device => device.MaintenanceStatus == MaintenanceStatus.Nil)
            .Where(device => device.ApiMode is ApiModeDto.VAPIX or ApiModeDto.VAPIX_WOP or ApiModeDto.ONVIF)
            .Where(filter)
            .ToList();
    }

    /// <summary>
    /// A device is kept if its MaintenanceStatus is Note or its NetworkStatus is one of the given
    /// statuses, so Note devices pass whatever their network state. If no statuses are given, only
    /// Note devices are returned.
    /// </summary>
    public IList<DeviceViewModel> GetDevicesMatching(IEnumerable<DeviceViewModel> devices, params NetworkStatus[] statuses)
    {
        return devices
            .Where(device => device.MaintenanceStatus == MaintenanceStatus.Note || statuses.Contains(device.NetworkStatus))
            .ToList();
    }

    public IList<DeviceViewModel> GetConnectableVapixOrVapixWopOrOnvifDevices(IEnumerable<DeviceViewModel> devices)
    {
        // Unlike the StatusOK variants, this keeps Note devices that are not reachable, as long as
        // their mode is VAPIX, VAPIX_WOP or ONVIF.
        return GetDevicesMatching(devices, NetworkStatus.Reachable)
            .Where(device => device.ApiMode is ApiModeDto.VAPIX or ApiModeDto.VAPIX_WOP or ApiModeDto.ONVIF)
            .Where(device => true)
            .ToList();
    }
}
