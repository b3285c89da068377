using System.Security.Cryptography.X509Certificates;
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate;

namespace Telvonex.Acs.ServiceApi.Tests;

[Channel("test.echo.v1")]
public interface IEchoChannel : IChannel
{
}

[MessageId("echoRequest")]
public class EchoRequest
{
    public string Text { get; set; } = "";
}

public class EchoReply
{
    public string Text { get; set; } = "";
}

public class EchoHandler : IRequestHandler<IEchoChannel, EchoRequest, EchoReply>
{
    public Task<EchoReply> HandleRequestAsync(EchoRequest request, CancellationToken ct) =>
        request.Text == "fail" ? throw new InvalidOperationException("refused") : Task.FromResult(new EchoReply { Text = request.Text.ToUpperInvariant() });
}

public class PlainSettings : INatsConnectionSettingsProvider
{
    public int Port { get; } = int.TryParse(Environment.GetEnvironmentVariable("TELVONEX_TEST_NATS_PORT"), out var port) ? port : 4222;

    public event EventHandler<ClientCertificateRenewedEventArgs>? ClientCertificateRenewed;

    public Task<X509Certificate2?> GetClientCertificateAsync(CancellationToken ct) => Task.FromResult<X509Certificate2?>(null);

    public void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate) => ClientCertificateRenewed?.Invoke(this, new ClientCertificateRenewedEventArgs(certificate));
}
