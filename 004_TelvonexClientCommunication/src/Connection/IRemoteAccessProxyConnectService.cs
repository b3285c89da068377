using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// For making remote connections to the WindowsClient RemoteAccessProxy
    /// </summary>
    public interface IRemoteAccessProxyConnectService
    {
        /// <summary>
        /// Raised when relay use is blocked for an address, which IsRelayPrevented then reports.
        /// </summary>
        event EventHandler<ServersChangedEventArgs> RelayPrevented;

        /// <summary>
        /// Takes two cancellation tokens, one from the client and one for this call; returns the
        /// ports to use for the remote address.
        /// </summary>
        Task<RemoteAccessPorts> ConnectAsync(string remoteAddress, CancellationToken clientCancellationToken, CancellationToken ct);

        /// <summary> Check if the remote address has previously been detected as blocked.</summary>
        bool IsRelayPrevented(string address);

        bool IsSupportedVersion();

        Task UpdateRmrUsageDataAsync(CancellationToken ct);
    }
}
