using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using AcsServerStandIn;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.ComponentConfiguration;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Xunit;

namespace Telvonex.Vehicle.Data.Tests;

/// <summary>
/// One program host for all tests: the program finds its data folder through one file beside it.
/// </summary>
[CollectionDefinition(Name)]
public sealed class VehicleDataCollection : ICollectionFixture<VehicleDataHost>
{
    public const string Name = "VehicleData";
}

/// <summary>
/// The service as Program builds it (RegisterFilters, RegisterServices, Startup, database migration),
/// bound to 127.0.0.1 over HTTP, against the ACS server stand-in. The ACS values the program reads
/// from the Windows registry come from the stand-in instead (no registry here).
/// </summary>
public sealed class VehicleDataHost : IAsyncLifetime
{
    private IHost host = null!;

    public AcsServer Acs { get; private set; } = null!;

    public HttpClient Client { get; private set; } = null!;

    public IServiceProvider Services => host.Services;

    public async Task InitializeAsync()
    {
        var dataPath = Path.Combine(Path.GetTempPath(), "vehicledata-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dataPath, "Data"));
        // The program finds its data folder through this file beside it.
        await File.WriteAllTextAsync(Path.Combine(AppContext.BaseDirectory, StringConstants.ComponentDataPathFile), dataPath);

        var apiKey = Guid.NewGuid();
        var certificatePath = Path.Combine(dataPath, "acs.crt");
        var (apiPort, proxyPort, port) = (FreePort(), FreePort(), FreePort());
        Acs = await AcsServer.StartAsync(apiPort, proxyPort, apiKey, certificatePath);
        Acs.AddCamera("camera-1", "Gate camera", "ACCC8E000001", "device-1");
        Acs.AddCamera("camera-2", "Exit camera", "ACCC8E000002", "device-2");
        Acs.Users["admin-token"] = ("S-1-5-21-1", true, ["camera-1", "camera-2"]);
        Acs.Users["viewer-token"] = ("S-1-5-21-2", false, ["camera-1"]);

        var configuration = new Configuration
        {
            ExternalIPAddress = "127.0.0.1",
            ExternalApiKey = apiKey,
            ExternalApiPublicCertificatePath = certificatePath,
            PortNumberBase = apiPort,
            ProxyPortNumber = proxyPort,
            LongPollingTimeOut = "5",
        };
        host = Host.CreateDefaultBuilder()
            .ConfigureServices(services =>
            {
                services.RegisterFilters();
                services.RegisterServices();
                services.AddSingleton(configuration);
            })
            .ConfigureWebHostDefaults(web => web.UseStartup<Startup>().UseKestrel(options => options.Listen(IPAddress.Loopback, port)))
            .Build();
        Assert.True(host.Services.GetRequiredService<ICertificateService>().TryGetCertificate());
        Assert.True(await DatabaseHelper.TryCreateDbIfNotExistsAsync(host));
        await host.StartAsync();
        Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
    }

    public HttpRequestMessage Request(HttpMethod method, string path, string userToken, HttpContent? content = null)
    {
        var request = new HttpRequestMessage(method, path) { Content = content };
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", userToken);
        return request;
    }

    public async Task DisposeAsync()
    {
        Client.Dispose();
        await host.StopAsync();
        host.Dispose();
        await Acs.DisposeAsync();
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
