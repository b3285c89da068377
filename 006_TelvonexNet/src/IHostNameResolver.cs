/*
 * Resolves an address string to a host entry asynchronously; the HostNameResolver implementation
 * returns null when nothing usable is found.
 */
using System.Net;
using System.Threading.Tasks;

namespace Telvonex.Net
{
    internal interface IHostNameResolver
    {
        Task<IPHostEntry> GetIPHostEntryAsync(string address);
    }
}
