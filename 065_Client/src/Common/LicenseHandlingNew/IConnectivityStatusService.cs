/*
 * Defines license connection states, including a forced offline one, and a service reporting
 * connectivity per server. Callers start and stop it, query or refresh a server's status, and
 * toggle forced offline; changes are raised through an event carrying the status.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;

namespace Client.Common.LicenseHandlingNew
{
    public enum LicenseConnectionStatus
    {
        Online,
        Offline,
        ForcedOffline,
    }
    [SingleInstance]
    public interface IConnectivityStatusService
    {
        event EventHandler<EventArgs<ConnectivityStatus>> ConnectivityStatusChanged;

        void Start();

        void Stop();

        Task<ConnectivityStatus> GetConnectivityStatusAsync(ServerId serverId, CancellationToken ct);

        Task ToggleForceOfflineAsync(ServerId serverId, bool forceOffline, CancellationToken ct);

        Task RefreshConnectivityStatusAsync(ServerId serverId, CancellationToken ct);
    }
}
