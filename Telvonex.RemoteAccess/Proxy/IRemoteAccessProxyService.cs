using System.Threading;

namespace Telvonex.RemoteAccess.Proxy
{
    /// <summary>
    /// Opens a local port whose connections are tunnelled through the relay: each connection is begun with the
    /// given CONNECT request. The port is open until the token is cancelled.
    /// </summary>
    public interface IRemoteAccessProxyService
    {
        /// <param name="localPort">The local port; 0 lets the system pick one.</param>
        /// <returns>The local port opened.</returns>
        int EnableProxy(int localPort, string domain, string connectRequest, CancellationToken ct);
    }
}
