/*
 * Asynchronously turns a host name or address string into a host name, which is annotated as never
 * null.
 */
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Telvonex.Net
{
    public interface IReverseDnsLookup
    {
        [ItemNotNull, NotNull, PublicAPI]
        Task<string> GetHostNameAsync(
            [NotNull] string hostNameOrAddress,
            CancellationToken ct = default(CancellationToken));
    }
}
