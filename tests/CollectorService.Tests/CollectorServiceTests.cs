extern alias standin;
extern alias acs;

using System.Net;
using System.Net.Sockets;
using System.Reflection;
using CollectorService.Collector;
using CollectorService.Communication.AcsCommunication;
using CollectorService.Metrics;
using CollectorService.Telemetry;
using CollectorService.Telemetry.Model;
using CollectorService.Metrics.Model.Parsing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using standin::OtelCollectorStandIn;
using Xunit;

namespace CollectorService.Tests;

public class CollectorServiceTests
{
    /// <summary>
    /// One scrape as the program joins it: the scraper reads the collector's metrics endpoint on
    /// 127.0.0.1 (base port + 45) and stores the parsed snapshot.
    /// </summary>
    [Fact]
    public async Task Scraper_ReadsCollectorMetricsAndStoresParsedSnapshot()
    {
        var basePort = FreePort() - 45;
        await using var collector = await CollectorMetrics.StartAsync(basePort + 45);
        await using var provider = CreateServices(basePort);
        var scraper = provider.GetRequiredService<IMetricScraperService>();
        // The service scrapes once an hour; the test shortens the wait before the first scrape.
        scraper.GetType().GetField("scrapeMetricsInterval", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(scraper, TimeSpan.FromMilliseconds(10));
        var repository = provider.GetRequiredService<IMetricsDataRepository>();

        await scraper.StartAsync();
        IList<MetricsSnapshot> snapshots = [];
        for (var i = 0; i < 100 && snapshots.Count == 0; i++)
        {
            await Task.Delay(50);
            snapshots = repository.GetSnapshots(DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
        }

        await scraper.StopAsync();
        var snapshot = snapshots.First();
        Assert.Equal(["otelcol_process_memory_rss", "otelcol_process_scrapes_total", "otelcol_process_uptime"], snapshot.Metrics.Select(m => m.Category).Order());
        Assert.True(collector.Scrapes >= 1);
    }

    [Fact]
    public async Task Parser_DropsMalformedMetricsAndKeepsTheRest()
    {
        await using var provider = CreateServices(29000);
        var parser = provider.GetRequiredService<IMetricsParser>();

        // A HELP line without its TYPE line, and a counter without samples, are skipped.
        var metrics = parser.ParsePrometheusExpositionText(
            "# HELP otelcol_a No type line\notelcol_a 1\n" +
            "# HELP otelcol_b No samples\n# TYPE otelcol_b counter\n" +
            "# HELP otelcol_c Fine\n# TYPE otelcol_c gauge\notelcol_c{service_instance_id=\"1\"} 7\n", DateTime.UtcNow);

        Assert.Equal("otelcol_c", Assert.Single(metrics).Category);
    }

    [Fact]
    public async Task Settings_MetricCategoriesMustBeCollectorCategories()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["MetricsSettings:AllowedCategories:0"] = "process_uptime",
        }).Build();
        var services = new ServiceCollection().AddLogging();
        Program.AddCollectorServices(services, configuration);
        await using var provider = services.BuildServiceProvider();

        var error = Assert.Throws<Microsoft.Extensions.Options.OptionsValidationException>(() => provider.GetRequiredService<Microsoft.Extensions.Options.IOptions<CollectorService.AppConfiguration.Model.MetricsSettings>>().Value);
        Assert.Contains("should start with 'otelcol_'", error.Message);
    }

    /// <summary>
    /// The ACS server's Telemetry, Version and System APIs (https on base port + 4, API key, pinned
    /// certificate) feed the collector's environment.
    /// </summary>
    [Fact]
    public async Task AcsApis_TelemetryVersionAndSystemFeedTheCollectorEnvironment()
    {
        var basePort = FreePort() - 4;
        var apiKey = Guid.NewGuid();
        var certificate = Path.Combine(Path.GetTempPath(), $"acs-{Guid.NewGuid():N}.pem");
        await using var acsServer = await acs::AcsServerStandIn.AcsServer.StartAsync(basePort + 4, FreePort(), apiKey, certificate);
        acsServer.TelemetrySettings = (true, "session-1", "user-1");
        await using var provider = CreateServices(basePort, apiKey, certificate);
        var acsCommunication = provider.GetRequiredService<IAcsCommunicationService>();

        var telemetry = await acsCommunication.GetServerTelemetrySettingsAsync(CancellationToken.None);
        Assert.True(telemetry.IsOk);
        // As the settings observer hands them on.
        provider.GetRequiredService<ITelemetrySettingsService>().UpdateWithSettings(new TelemetrySettingsModel(
            telemetry.ResponseData.MayShareAnonymousData, telemetry.ResponseData.SessionId, telemetry.ResponseData.UserId, telemetry.ResponseData.DeploymentEnvironment));
        var environment = await provider.GetRequiredService<ICollectorConfigService>().GetEnvironmentConfigurationAsync(CancellationToken.None);

        Assert.Equal("6", environment["ACS_VERSION_MAJOR"]);
        Assert.Equal("1", environment["ACS_VERSION_MINOR"]);
        Assert.Equal("6.1.2412.3", environment["ACS_VERSION_FULL"]);
        Assert.Equal("user-1", environment["ACS_USER_ID"]);
    }

    [Fact]
    public async Task AcsApis_WrongApiKeyGivesUnknownVersions()
    {
        var basePort = FreePort() - 4;
        var certificate = Path.Combine(Path.GetTempPath(), $"acs-{Guid.NewGuid():N}.pem");
        await using var acsServer = await acs::AcsServerStandIn.AcsServer.StartAsync(basePort + 4, FreePort(), Guid.NewGuid(), certificate);
        await using var provider = CreateServices(basePort, Guid.NewGuid(), certificate);
        var acsCommunication = provider.GetRequiredService<IAcsCommunicationService>();

        Assert.False((await acsCommunication.GetApiVersionAsync(CancellationToken.None)).IsOk);
        Assert.False((await acsCommunication.GetSystemInformationAsync(CancellationToken.None)).IsOk);
    }

    /// <summary>
    /// With sharing allowed, a send puts the collector's heartbeat into the telemetry outbox: the instance its factory
    /// creates passes items on without an Enable call.
    /// </summary>
    [Fact]
    public async Task Telemetry_SendQueuesTheHeartbeatIntoTheOutbox()
    {
        var outbox = Path.Combine(Path.GetTempPath(), $"collector-telemetry-{Guid.NewGuid():N}");
        Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", outbox);
        await using var provider = CreateServices(29000);
        provider.GetRequiredService<ITelemetrySettingsService>().UpdateWithSettings(new TelemetrySettingsModel(true, "session-1", "user-1", "Test"));

        Assert.True(await provider.GetRequiredService<ITelemetryService>().SendTelemetryEventsAndExceptionsAsync(CancellationToken.None));

        Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", null);
        Assert.Contains("OpenTelemetryCollectorHeartBeat", File.ReadAllText(Assert.Single(Directory.GetFiles(outbox))));
        Directory.Delete(outbox, true);
    }

    private static ServiceProvider CreateServices(int basePort, Guid? apiKey = null, string? certificate = null)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AcsEnvironment:ACS_PORT_NUMBER_BASE"] = basePort.ToString(),
            ["AcsEnvironment:ACS_COMPONENT_DATA_PATH"] = Path.GetTempPath(),
            ["AcsRegistry:Protected:ExternalApiKey"] = apiKey?.ToString(),
            ["AcsRegistry:ExternalApiPublicCertificatePath"] = certificate,
        }).Build();
        var services = new ServiceCollection().AddLogging();
        Program.AddCollectorServices(services, configuration);
        return services.BuildServiceProvider();
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
