/*
 * Internal store of discovered devices keyed by DiscoveryId. It has add-or-update and remove
 * operations and exposes its MaxCacheAge. A query takes a DateTime argument and returns a non-null
 * list of cached entries.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Telvonex.Net.Discovery.Private.DiscoveredDeviceCache
{
    interface IDiscoveredDeviceCache
    {
        [PublicAPI]
        TimeSpan MaxCacheAge { get; }

        [PublicAPI]
        void AddOrUpdate(
            [NotNull] DiscoveryId discoveryId,
            [NotNull] DiscoveryDevice device);

        [PublicAPI]
        void Remove(
            [NotNull] DiscoveryId discoveryId,
            [NotNull] DiscoveryDevice device);

        [NotNull]
        IList<CachedDevice> GetDevices(DateTime maxAge);
    }
}
