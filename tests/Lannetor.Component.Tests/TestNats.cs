using System.Security.Cryptography.X509Certificates;
using AcsServer;
using Microsoft.Extensions.Logging.Abstractions;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate;

namespace Lannetor.Component.Tests;

/// <summary>
/// The plain broker of the test run, and the ACS server stand-in answering on it.
/// </summary>
public sealed class TestNats : INatsConnectionSettingsProvider, IAsyncDisposable
{
    private List<IAsyncDisposable> subscriptions = [];

    public int Port { get; } = int.TryParse(Environment.GetEnvironmentVariable("TELVONEX_TEST_NATS_PORT"), out var port) ? port : 4222;

    public event EventHandler<ClientCertificateRenewedEventArgs>? ClientCertificateRenewed;

    public ClientFactory Factory => new(this, NullLoggerFactory.Instance);

    public AcsState Acs { get; } = new();

    public IOwnerClient? AcsClient { get; private set; }

    public Task<X509Certificate2?> GetClientCertificateAsync(CancellationToken ct) => Task.FromResult<X509Certificate2?>(null);

    public void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate) => ClientCertificateRenewed?.Invoke(this, new ClientCertificateRenewedEventArgs(certificate));

    public async Task<TestNats> StartAcsAsync()
    {
        AcsClient = Factory.CreateOwnerClient("acs_server", "AcsServer");
        subscriptions = await NatsHandlers.SubscribeAllAsync(AcsClient, Acs, new StubOptions(), NullLogger.Instance);
        return this;
    }

    public async ValueTask DisposeAsync()
    {
        foreach (var subscription in subscriptions)
        {
            await subscription.DisposeAsync();
        }

        if (AcsClient is not null)
        {
            await AcsClient.DisposeAsync();
        }
    }
}
