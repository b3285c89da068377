using Client.Management.Common.Devices;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.Devices
{
    /// <summary>
    /// Devices from all servers.
    /// </summary>
    public interface IDeviceCacheService : IAggregatedCacheService
    {
        event EventHandler<DevicesEventArgs> DevicesAdded;

        event EventHandler<DevicesEventArgs> DevicesChanged;

        event EventHandler<DevicesEventArgs> DevicesDeleted;

        IEnumerable<DeviceModel> DeviceList { get; }

        /// <summary>
        /// Never returns null, because a placeholder is created for an unknown device.
        /// </summary>
        DeviceModel FindOrCreatePlaceholder(DeviceId id);

        /// <summary>
        /// Returns the device with the given id from the cache.
        /// </summary>
        DeviceModel FindById(DeviceId id);
    }
}
