/*
 * Declares one public search over an address range described by HttpRangeSearchParameters. It
 * reports HttpDeviceResponse items into a partial result, limited by a maximum cache age, and can
 * be cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using JetBrains.Annotations;

namespace Telvonex.Net.Discovery
{
    public interface IRangeDiscovery
    {
        [ItemNotNull, NotNull, PublicAPI]
        Task DiscoverDevicesUsingRangeAsync(
            HttpRangeSearchParameters rangeSearchParameters,
            TimeSpan maxCacheAge,
            [NotNull] IPartialResult<HttpDeviceResponse> partialResult,
            CancellationToken ct);
    }
}
