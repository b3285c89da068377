/*
 * Supplies NATS connection settings: the port comes from the static component configuration, and
 * the client certificate comes from the certificate service as an already completed task. A
 * renewal notice logs a warning, then passes the new certificate to any ClientCertificateRenewed
 * subscribers.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Config;
using Lannetor.Component.Shared;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers;

public class NatsConnectionSettingsProvider : INatsConnectionSettingsProvider
{
    private readonly ILogger<NatsConnectionSettingsProvider> _logger;

    public NatsConnectionSettingsProvider(ILogger<NatsConnectionSettingsProvider> logger)
    {
        this._logger = logger;
    }

    /// <summary>
    /// Read on every access, not cached here.
    /// </summary>
    public int Port => ComponentConfiguration.NatsServerPort;

    public event EventHandler<ClientCertificateRenewedEventArgs>? ClientCertificateRenewed;

    public Task<X509Certificate2?> GetClientCertificateAsync(CancellationToken ct)
    {
        // The token is ignored; the certificate lookup runs synchronously before the task is
        // returned.
        return Task.FromResult<X509Certificate2?>(CertificateService.GetClientCertificate());
    }

    public void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate)
    {
        _logger.LogWarning("We cannot handle renewed listener.");
        // When there are no subscribers, nothing is raised.
        ClientCertificateRenewed?.Invoke(this, new ClientCertificateRenewedEventArgs(certificate));
    }
}
