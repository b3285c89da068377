// Stands in for the ACS server's own NATS connection settings: the broker at base+44, the
// client certificate made by stubs/Certificates/make-certs.sh.
using System.Security.Cryptography.X509Certificates;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate;

namespace AcsServer;

public class ClientCertificateSettings(StubOptions options) : INatsConnectionSettingsProvider
{
    public int Port => options.BasePort + 44;

    public event EventHandler<ClientCertificateRenewedEventArgs>? ClientCertificateRenewed;

    public Task<X509Certificate2> GetClientCertificateAsync(CancellationToken ct)
    {
        using var pem = X509Certificate2.CreateFromPemFile(Path.Combine(options.Certs, "client.crt"), Path.Combine(options.Certs, "client.key"));
        return Task.FromResult(X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pfx), password: null));
    }

    public void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate) =>
        ClientCertificateRenewed?.Invoke(this, new ClientCertificateRenewedEventArgs(certificate));
}
