/*
 * Internal HTTP range search that reports HttpDeviceResponse items into a partial result and can
 * be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;

namespace Telvonex.Net.Discovery.Private.Protocol
{
    interface IHttpRangeDiscoveryProtocol
    {
        Task SearchAsync(
            HttpRangeSearchParameters rangeSearchParameters,
            IPartialResult<HttpDeviceResponse> partialResult,
            CancellationToken ct);
    }
}
