// Stand-in for the tunnel into the vendor's remote access relay (the relay can't be reached here): no proxy is
// opened, the caller gets "no contact".
using System.Threading;
using Telvonex.Web;

namespace Telvonex.RemoteAccess.Proxy
{
    public class RemoteAccessProxyService : IRemoteAccessProxyService
    {
        public int EnableProxy(int localPort, string domain, string connectRequest, CancellationToken ct)
        {
            throw new NoContactWebException("The remote access relay can't be reached.");
        }
    }
}
