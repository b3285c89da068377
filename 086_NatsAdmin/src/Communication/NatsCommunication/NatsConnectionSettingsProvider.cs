/*
 * Supplies the NATS connection with the broker port and a client certificate loaded from the
 * configured PEM certificate and private key files. Callers can also raise an event that passes a
 * renewed certificate to subscribers.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;

namespace NatsAdmin.Communication.NatsCommunication;

internal class NatsConnectionSettingsProvider(
    IOptions<AcsEnvironment> acsEnvironment,
    ILogger<NatsConnectionSettingsProvider> logger)
    : INatsConnectionSettingsProvider
{
    public event EventHandler<ClientCertificateRenewedEventArgs>? ClientCertificateRenewed;

    public Task<X509Certificate2> GetClientCertificateAsync(CancellationToken ct)
    {
        try
        {
            using var privateCertificate = X509Certificate2.CreateFromPemFile(acsEnvironment.Value.AcsClientCertificatePath,
                acsEnvironment.Value.AcsClientPrivateKeyPath);
            // Exporting to PFX and loading again gives a separate certificate object carrying the
            // key, so the PEM-loaded instance can be disposed by the using.
            var certificate = new X509Certificate2(privateCertificate.Export(X509ContentType.Pfx));
            return Task.FromResult(certificate);
        }
        catch (CryptographicException e)
        {
            // Only CryptographicException is logged here; other exceptions pass up without this
            // log entry.
            logger.LogError(e, "Creating certificate object failed.");
            throw;
        }
    }

    public void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate)
    {
        // With no subscribers the null-conditional call does nothing.
        ClientCertificateRenewed?.Invoke(this, new ClientCertificateRenewedEventArgs(certificate));
    }

    public int Port => acsEnvironment.Value.AcsNatsBrokerPort;
}
