using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NatsReloadEndpoint;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Certificate;
using Xunit;

namespace NatsAdmin.Tests;

/// <summary>
/// Debian's nats-server on 127.0.0.1 as the product runs it: TLS with client certificates mapped to
/// users (verify_and_map), the components' users from the user.conf NatsAdmin writes beside its data
/// folder, the components account as system account. Seeded with the NatsAdmin user, as set-up leaves it.
/// </summary>
public sealed class NatsBrokerFixture : IAsyncLifetime
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "natsadmin-broker-" + Guid.NewGuid().ToString("N"));
    private X509Certificate2 authority = null!;
    private RSA authorityKey = null!;
    private Process broker = null!;
    private HttpListener revocationList = null!;
    private readonly int revocationListPort = FreePort();
    private ReloadEndpoint reloadEndpoint = null!;

    public int Port { get; } = FreePort();

    public string DataPath => Path.Combine(root, "ComponentData");

    /// <summary>The file NatsAdmin writes (its path joins "..\TELVONEX NATS Broker\user.conf" to the data folder).</summary>
    public string UserConfPath => Path.Join(DataPath, @"..\TELVONEX NATS Broker\user.conf");

    public string PidFile => Path.Combine(root, "broker", "nats.pid");

    public int ReloadCount => reloadEndpoint.ReloadCount;

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(DataPath);
        var brokerFolder = Directory.CreateDirectory(Path.Combine(root, "broker")).FullName;
        authorityKey = RSA.Create(2048);
        var authorityRequest = new CertificateRequest("CN=Test components CA", authorityKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        authorityRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        authorityRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
        authority = authorityRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        await File.WriteAllTextAsync(Path.Combine(brokerFolder, "ca.pem"), authority.ExportCertificatePem());
        // The clients check revocation: the authority's (empty) revocation list is served on 127.0.0.1.
        var crl = new CertificateRevocationListBuilder().Build(authority, 1, DateTimeOffset.UtcNow.AddDays(7), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        revocationList = new HttpListener();
        revocationList.Prefixes.Add($"http://127.0.0.1:{revocationListPort}/");
        revocationList.Start();
        _ = Task.Run(async () =>
        {
            while (revocationList.IsListening)
            {
                var context = await revocationList.GetContextAsync();
                await context.Response.OutputStream.WriteAsync(crl);
                context.Response.Close();
            }
        });
        WriteCertificate("server", IssueCertificate("CN=127.0.0.1", san => san.AddIpAddress(IPAddress.Loopback), serverAuth: true));
        foreach (var user in new[] { "telvonex_natsadmin", "acsserver", "lannetor" })
        {
            WriteCertificate(user, IssueCertificate($"CN={user}", san => san.AddEmailAddress($"{user}.component@natsbroker.localhost"), serverAuth: false));
        }

        // The broker trusts the authority; the clients (this process) trust it as a root of the user.
        using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            store.Add(X509CertificateLoader.LoadCertificate(authority.RawData));
        }

        await File.WriteAllTextAsync(UserConfPath, """
            {
              "accounts": { "AccountForComponents": { "users": [
                { "user": "telvonex_natsadmin.component@natsbroker.localhost", "permissions": { "publish": { "allow": [ ">" ] }, "subscribe": { "allow": [ ">" ] } } }
              ] } },
              "system_account": "AccountForComponents"
            }
            """);
        File.CreateSymbolicLink(Path.Combine(brokerFolder, "user.conf"), UserConfPath);
        await File.WriteAllTextAsync(Path.Combine(brokerFolder, "nats.conf"), $$"""
            listen: 127.0.0.1:{{Port}}
            pid_file: "{{PidFile}}"
            tls {
              cert_file: "{{brokerFolder}}/server.pem"
              key_file: "{{brokerFolder}}/server.key"
              ca_file: "{{brokerFolder}}/ca.pem"
              verify_and_map: true
            }
            include "user.conf"
            """);
        broker = Process.Start(new ProcessStartInfo("nats-server", ["-c", Path.Combine(brokerFolder, "nats.conf"), "-l", Path.Combine(brokerFolder, "nats-server.log")]))!;
        for (var i = 0; i < 100 && !File.Exists(PidFile); i++)
        {
            await Task.Delay(100);
        }

        Assert.True(File.Exists(PidFile), "nats-server did not start");
        reloadEndpoint = ReloadEndpoint.Start(Port, LoadClientCertificate("telvonex_natsadmin"), PidFile);
    }

    public string CertificatePath(string user) => Path.Combine(root, "broker", user + ".pem");

    public string KeyPath(string user) => Path.Combine(root, "broker", user + ".key");

    public X509Certificate2 LoadClientCertificate(string user)
    {
        using var pem = X509Certificate2.CreateFromPemFile(CertificatePath(user), KeyPath(user));
        return X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pfx), null);
    }

    /// <summary>Connection settings of a component other than NatsAdmin (its own client certificate).</summary>
    public INatsConnectionSettingsProvider SettingsFor(string user) => new ComponentSettings(this, user);

    public Task DisposeAsync()
    {
        reloadEndpoint?.Dispose();
        revocationList?.Close();
        if (broker is { HasExited: false })
        {
            broker.Kill();
            broker.WaitForExit();
        }

        using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            store.Remove(authority);
        }

        return Task.CompletedTask;
    }

    private (X509Certificate2 Certificate, RSA Key) IssueCertificate(string subject, Action<SubjectAlternativeNameBuilder> addNames, bool serverAuth)
    {
        var key = RSA.Create(2048);
        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        addNames(names);
        request.CertificateExtensions.Add(names.Build());
        request.CertificateExtensions.Add(CertificateRevocationListBuilder.BuildCrlDistributionPointExtension([$"http://127.0.0.1:{revocationListPort}/ca.crl"]));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid(serverAuth ? "1.3.6.1.5.5.7.3.1" : "1.3.6.1.5.5.7.3.2")], false));
        var serial = RandomNumberGenerator.GetBytes(8);
        return (request.Create(authority, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddMonths(6), serial), key);
    }

    private void WriteCertificate(string name, (X509Certificate2 Certificate, RSA Key) issued)
    {
        File.WriteAllText(Path.Combine(root, "broker", name + ".pem"), issued.Certificate.ExportCertificatePem());
        File.WriteAllText(Path.Combine(root, "broker", name + ".key"), issued.Key.ExportPkcs8PrivateKeyPem());
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    private sealed class ComponentSettings(NatsBrokerFixture broker, string user) : INatsConnectionSettingsProvider
    {
        public int Port => broker.Port;

        public event EventHandler<ClientCertificateRenewedEventArgs>? ClientCertificateRenewed;

        public Task<X509Certificate2> GetClientCertificateAsync(CancellationToken ct) => Task.FromResult(broker.LoadClientCertificate(user));

        public void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate) => ClientCertificateRenewed?.Invoke(this, new ClientCertificateRenewedEventArgs(certificate));
    }
}
