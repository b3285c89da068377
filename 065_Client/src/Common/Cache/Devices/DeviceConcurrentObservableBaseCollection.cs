/*
 * Keeps an observable list of device view models in step with the device cache for one selected
 * server. Subscribe rebuilds the list from the cache's current devices and then follows its added,
 * changed and deleted events. Each batch is filtered by IsAccessible and handed to taskThrottler,
 * which runs UpdateDevicesAsync. That method passes the devices to the subclass's LoadAsync, and
 * each view model it yields either updates the entry with the same device Id through UpdateItem or
 * is added. A cancellation source shared under cancellationLock lets Unsubscribe and a later
 * Subscribe stop loads already in flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Management.Common.Devices;
using Client.Common.UI;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.Core.Logging;

namespace Client.Common.Cache.Devices;

public abstract class DeviceConcurrentObservableBaseCollection<T> : ConcurrentObservableCollection<T>
    where T : DeviceViewModel
{
    private readonly IDeviceCacheService deviceCacheService;
    private readonly ICacheService cacheService;

    private readonly TaskThrottler taskThrottler = new(1);
    /// <summary>
    /// Guards cts, which Subscribe, Unsubscribe and UpdateDevicesAsync replace, dispose or read
    /// from different calls.
    /// </summary>
    private readonly object cancellationLock = new();

    private bool isLoading;
    private CancellationTokenSource? cts;

    protected DeviceConcurrentObservableBaseCollection(
        IDeviceCacheService deviceCacheService,
        ICacheService cacheService,
        ServerId selectedServerId)
    {
        this.deviceCacheService = deviceCacheService;
        this.cacheService = cacheService;

        SelectedServerId = selectedServerId;

        cts = new CancellationTokenSource();
    }

    public event EventHandler<EventArgs>? Loaded;
    public event EventHandler<EventArgs>? Updated;

    public Func<TotalUserPermissionsDto, bool>? CheckPermissions { get; set; }

    public ServerId SelectedServerId { get; set; }

    public bool IsLoading
    {
        get => isLoading;
        private set
        {
            isLoading = value;
            OnPropertyChanged(new(nameof(IsLoading)));
        }
    }

    public void Subscribe()
    {
        lock (cancellationLock)
        {
            // Cancels any load started under the previous subscription and installs a fresh
            // source, so the refresh below is not skipped by the cancellation check in
            // UpdateDevicesAsync.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }

        RefreshDeviceList();

        deviceCacheService.DevicesAdded += OnDevicesAdded;
        deviceCacheService.DevicesChanged += OnDevicesChanged;
        deviceCacheService.DevicesDeleted += OnDevicesDeleted;
    }

    public void Unsubscribe()
    {
        lock (cancellationLock)
        {
            cts?.Cancel();
            cts?.Dispose();
            // A null source makes every later UpdateDevicesAsync return before loading, including
            // work already queued on taskThrottler.
            cts = null;
        }

        deviceCacheService.DevicesAdded -= OnDevicesAdded;
        deviceCacheService.DevicesChanged -= OnDevicesChanged;
        deviceCacheService.DevicesDeleted -= OnDevicesDeleted;
    }

    public async Task UpdateAsync(IReadOnlyList<DeviceId> deviceIds)
    {
        // Unlike the event handlers, this path picks devices by Id from the whole cache with no
        // IsAccessible check; UpdateDevicesAsync still drops devices of other servers. The call is
        // awaited, and Updated is raised only after the batch is loaded.
        await taskThrottler.Run(async () => {
            var devices = deviceCacheService.DeviceList
                .Where(d => deviceIds.Contains(i => (DbId)new DeviceId(d) == (DbId)i))
                .ToList();
            await UpdateDevicesAsync(devices);
            Updated?.Invoke(this, EventArgs.Empty);
        });
    }

    private void RefreshDeviceList()
    {
        // The snapshot is taken now, before the queued work runs; the Clear below then empties the
        // list just before these devices are loaded.
        var newDevices = deviceCacheService.DeviceList
            .Where(d => d.ServerId == SelectedServerId)
            .Where(IsAccessible)
            .ToList();

        taskThrottler.Run(async () => {
            Clear();
            await UpdateDevicesAsync(newDevices);
            Loaded?.Invoke(this, EventArgs.Empty);
        }).CrashOnFaulted();
    }

    private async Task UpdateDevicesAsync(IReadOnlyList<DeviceModel> devicesToAdd)
    {
        IsLoading = true;

        try
        {
            CancellationToken ct;

            lock (cancellationLock)
            {
                if (cts == null || cts.IsCancellationRequested)
                {
                    // Returning here still passes through finally, so IsLoading goes back to false
                    // even when nothing was loaded.
                    return;
                }

                ct = cts.Token;
            }

            // SelectedServerId is settable, so the callback checks it again for view models that
            // arrive after the server changed during LoadAsync.
            var devicesToUpdate = devicesToAdd.Where(d => d.ServerId == SelectedServerId).ToList();

            await LoadAsync(
                devicesToUpdate,
                deviceModel =>
                {
                    if (deviceModel.Device.ServerId != SelectedServerId)
                    {
                        return;
                    }

                    // Entries are matched by device Id, so a device already in the list is handed
                    // to UpdateItem instead of being added a second time.
                    var device = this.FirstOrDefault(d => d.Device.Id == deviceModel.Device.Id);

                    if (device is not null)
                    {
                        UpdateItem(device, deviceModel);
                    }
                    else
                    {
                        Add(deviceModel);
                    }
                },
                ct);
        }
        finally
        {
            IsLoading = false;
        }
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
            // A missing permission cache for the device's server is logged and treated as no
            // access.
            Log.Warn(e);
        }

        return false;
    }

    private void OnDevicesAdded(object? sender, DevicesEventArgs e)
    {
        var newDevices = e.Devices.Where(IsAccessible).ToList();
        taskThrottler.Run(async () =>
        {
            await UpdateDevicesAsync(newDevices);
        }).CrashOnFaulted();
    }

    private void OnDevicesChanged(object? sender, DevicesEventArgs e)
    {
        var changedDevices = e.Devices.Where(IsAccessible).ToList();
        taskThrottler.Run(async () =>
        {
            await UpdateDevicesAsync(changedDevices);
        }).CrashOnFaulted();
    }

    /// <summary>
    /// Deletions bypass UpdateDevicesAsync and its cancellation check, and find entries by
    /// comparing the Device itself rather than its Id.
    /// </summary>
    private void OnDevicesDeleted(object? sender, DevicesEventArgs e) => taskThrottler.Run(() =>
    {
        foreach (var device in e.Devices)
        {
            var cameraViewModel = this.FirstOrDefault(d => d.Device == device);
            if (cameraViewModel is not null)
            {
                Remove(cameraViewModel);
            }
        }

        return Task.CompletedTask;
    }).CrashOnFaulted();

    /// <summary>
    /// UpdateItem applies a fresh view model to the entry already shown; LoadAsync builds view
    /// models from the models and passes each one to the callback, which updates or adds it.
    /// </summary>
    internal abstract void UpdateItem(T oldItem, T newItem);
    internal abstract Task LoadAsync(IReadOnlyList<DeviceModel> cameras, Action<T> callback, CancellationToken ct);
}

/// <summary>
/// Carries the batch of device models raised with the cache's added, changed and deleted events
/// handled above.
/// </summary>
public class DevicesEventArgs : EventArgs
{
    public DevicesEventArgs(IEnumerable<DeviceModel> devices)
    {
        Devices = devices;
    }

    public IEnumerable<DeviceModel> Devices { get; }
}
