using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate;

namespace Telvonex.Acs.ServiceApi.NatsCommunication.Connection
{
    /// <summary>
    /// Where the local NATS broker listens and the client certificate to show it (null: no TLS).
    /// </summary>
    public interface INatsConnectionSettingsProvider
    {
        int Port { get; }

        event EventHandler<ClientCertificateRenewedEventArgs> ClientCertificateRenewed;

        Task<X509Certificate2> GetClientCertificateAsync(CancellationToken ct);

        void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate);
    }
}
