/*
 * Checks whether an HTTP server answers at an address and port, with the timeout given in
 * milliseconds.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Telvonex.Net.Ping
{
    public interface IPingService
    {
        Task<bool> SendHttpPingAsync([NotNull] string address, int port, int timeout = 5000);
    }
}
