/*
 * Keeps a list of view models for the cache's non-camera devices that pass IsAccessible, with no
 * server filter. Subscribe reconciles the current items against the cache and then follows its
 * added, changed and deleted events, which are applied directly in the handlers without throttling
 * or cancellation. View models are built through the injected deviceViewModelProvider, and changes
 * are written into the existing model rather than replacing the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using Client.Management.Common.Devices;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.Core.Logging;

namespace Client.Common.Cache.Devices.Private;

internal class AuxDeviceConcurrentObservableCollection : ConcurrentObservableCollection<DeviceViewModel>, IAuxDeviceConcurrentObservableCollection
{
    private readonly IDeviceCacheService deviceCacheService;
    private readonly ICacheService cacheService;
    /// <summary>
    /// Builds the view model for a device model; called for each device added in Subscribe or
    /// OnDevicesAdded.
    /// </summary>
    private readonly Func<DeviceModel, DeviceViewModel> deviceViewModelProvider;
    public AuxDeviceConcurrentObservableCollection(
        IDeviceCacheService deviceCacheService,
        ICacheService cacheService,
        Func<DeviceModel, DeviceViewModel> deviceViewModelProvider)
    {
        this.deviceCacheService = deviceCacheService;
        this.cacheService = cacheService;
        this.deviceViewModelProvider = deviceViewModelProvider;
    }

    public Func<TotalUserPermissionsDto, bool>? CheckPermissions { get; set; }

    public void Subscribe()
    {
        var newDevices = deviceCacheService.DeviceList
            .Where(device => device.IsCamera == false)
            .Where(IsAccessible)
            .ToList();

        // Items whose device is still in the cache are kept and struck from newDevices so they are
        // not added again; the rest are removed. For example, with list {A, B} and cache {B, C}, A
        // is removed, B is kept and C is added.
        foreach (var deviceViewModel in ToList())
        {
            if (newDevices.Contains(deviceViewModel.Device))
            {
                newDevices.Remove(deviceViewModel.Device);
            }
            else
            {
                Remove(deviceViewModel);
            }
        }

        if (newDevices.Any())
        {
            AddRange(newDevices.Select(deviceViewModelProvider));
        }

        deviceCacheService.DevicesAdded += OnDevicesAdded;
        deviceCacheService.DevicesChanged += OnDevicesChanged;
        deviceCacheService.DevicesDeleted += OnDevicesDeleted;
    }

    public void Unsubscribe()
    {
        // Only detaches the handlers; items stay in the list until the next Subscribe reconciles
        // them.
        deviceCacheService.DevicesAdded -= OnDevicesAdded;
        deviceCacheService.DevicesChanged -= OnDevicesChanged;
        deviceCacheService.DevicesDeleted -= OnDevicesDeleted;
    }

    /// <summary>
    /// Determines if the specified device is accessible based on the current user permissions.
    /// </summary>
    /// <param name="device">The device to check for accessibility.</param>
    /// <returns>
    /// True if <see cref="CheckPermissions"/> is not set or if the user has the necessary permissions to access the specified device;
    /// otherwise, false.
    /// </returns>
    private bool IsAccessible(DeviceModel device)
    {
        if (CheckPermissions is null)
        {
            return true;
        }

        try
        {
            var permissions = cacheService.GetCache<IUserPermissionCache>(device.ServerId)?.Permissions;

            if (permissions is null || permissions == TotalUserPermissionsDto.NoPermissions)
            {
                return false;
            }

            return CheckPermissions(permissions);
        }
        catch (CacheNotFoundException e)
        {
            // A missing permission cache for the device's server is logged and counted as no
            // access.
            Log.Warn(e);
        }

        return false;
    }

    private void OnDevicesAdded(object? sender, DevicesEventArgs e)
    {
        // The query is lazy, so the filters and the provider run as AddRange enumerates it.
        var devices = e.Devices
            .Where(device => device.IsCamera == false)
            .Where(IsAccessible)
            .Select(deviceViewModelProvider);

        AddRange(devices);
    }

    private void OnDevicesChanged(object? sender, DevicesEventArgs e)
    {
        // A changed device not yet in the list is not added, and IsAccessible is not checked
        // again; the existing model is updated in place through Update.
        foreach (var device in e.Devices.Where(device => !device.IsCamera))
        {
            var deviceViewModel = this.FirstOrDefault(d => d.Device.Id == device.Id);

            deviceViewModel?.Device.Update(device);
        }
    }

    private void OnDevicesDeleted(object? sender, DevicesEventArgs e)
    {
        foreach (var device in e.Devices.Where(device => !device.IsCamera))
        {
            // Entries are found by comparing the Device itself, while the change handler above
            // matches by Id.
            var deviceViewModel = this.FirstOrDefault(d => d.Device == device);

            if (deviceViewModel is not null)
            {
                Remove(deviceViewModel);
            }
        }
    }
}
