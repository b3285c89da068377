/*
 * Public lookup that takes an API mode and a device address and port, and returns a non-null
 * network interface identifier string.
 */
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Telvonex.Net.NetworkInterfaceLocator
{
    public interface INetworkInterfaceLocator
    {
        [NotNull, ItemNotNull, PublicAPI]
        Task<string> GetInterfaceIdAsync(
            ApiMode apiMode,
            [NotNull] string address,
            int port,
            CancellationToken ct);
    }
}
