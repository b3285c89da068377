/*
 * VAPIX locator that returns a non-null interface id for a device at an address and port, chosen
 * from the supplied candidate network interfaces.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Telvonex.Net.NetworkInterfaceLocator.Private
{
    public interface IVapixNetworkInterfaceLocator
    {
        [NotNull, ItemNotNull]
        Task<string> FindInterfaceIdAsync(
            [NotNull] IEnumerable<string> networkInterfaces,
            [NotNull] string address,
            int port,
            CancellationToken ct);
    }
}
