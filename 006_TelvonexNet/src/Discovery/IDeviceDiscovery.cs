/*
 * Declares the public device discovery contract. RefreshAsync refreshes discovery. GetDevicesAsync
 * reports DiscoveryDevice items into a caller-supplied partial result, limited by a maximum cache
 * age and an optional duration. Close and Reinitialize manage its lifecycle.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using JetBrains.Annotations;

namespace Telvonex.Net.Discovery
{
    public interface IDeviceDiscovery
    {
        [PublicAPI]
        Task RefreshAsync();

        [PublicAPI]
        Task GetDevicesAsync(
            TimeSpan maxCacheAge,
            [NotNull] IPartialResult<DiscoveryDevice> partialResult,
            [CanBeNull] TimeSpan? discoveryDuration = null,
            CancellationToken ct = default(CancellationToken));

        [PublicAPI]
        void Close();

        [PublicAPI]
        void Reinitialize();
    }
}
