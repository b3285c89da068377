/*
 * Declares an async attempt that yields the broker version as a string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.NatsBroker
{
    public interface INatsBrokerVersionService
    {
        Task<string> TryGetVersionAsync(CancellationToken ct);
    }
}
