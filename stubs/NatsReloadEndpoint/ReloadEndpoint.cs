// Stand-in for the configuration-reload request of the NATS broker: newer brokers answer a reload
// request in the system account themselves; Debian's nats-server 2.9.10 only reloads on a signal. This
// endpoint, connected as a system-account user (TLS client certificate), answers
// "$SYS.REQ.SERVER.PING.RELOAD" by running `nats-server --signal reload=<pid file>` and replies like the
// broker: {"server":{...}} on success, {"server":{...},"error":{"code":..,"description":..}} on failure.
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using NATS.Client;

namespace NatsReloadEndpoint;

public sealed class ReloadEndpoint : IDisposable
{
    public const string Subject = "$SYS.REQ.SERVER.PING.RELOAD";

    private readonly IConnection connection;
    private readonly string pidFile;

    private ReloadEndpoint(IConnection connection, string pidFile)
    {
        this.connection = connection;
        this.pidFile = pidFile;
    }

    public int ReloadCount { get; private set; }

    public static ReloadEndpoint Start(int port, X509Certificate2 clientCertificate, string pidFile)
    {
        var options = ConnectionFactory.GetDefaultOptions();
        options.Url = $"tls://127.0.0.1:{port}";
        options.Secure = true;
        options.AddCertificate(clientCertificate);
        options.Name = "nats-reload-endpoint";
        var endpoint = new ReloadEndpoint(new ConnectionFactory().CreateConnection(options), pidFile);
        endpoint.connection.SubscribeAsync(Subject, (_, args) => endpoint.Answer(args.Message));
        endpoint.connection.Flush();
        return endpoint;
    }

    public void Dispose() => connection.Dispose();

    private void Answer(Msg request)
    {
        var server = new { id = connection.ServerInfo.ServerId, ver = connection.ServerInfo.Version, time = DateTimeOffset.UtcNow };
        object reply;
        using (var signal = Process.Start(new ProcessStartInfo("nats-server", ["--signal", "reload=" + pidFile]) { RedirectStandardError = true, RedirectStandardOutput = true })!)
        {
            var error = signal.StandardError.ReadToEnd() + signal.StandardOutput.ReadToEnd();
            signal.WaitForExit();
            ReloadCount += signal.ExitCode == 0 ? 1 : 0;
            reply = signal.ExitCode == 0 ? new { server } : new { server, error = new { code = 500, description = error.Trim() } };
        }

        connection.Publish(request.Reply, JsonSerializer.SerializeToUtf8Bytes(reply));
    }
}
