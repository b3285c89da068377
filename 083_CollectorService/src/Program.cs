using System.Collections;
using CollectorService.AppConfiguration;
using CollectorService.AppConfiguration.Model;
using CollectorService.AppConfiguration.Model.Validation;
using CollectorService.Collector;
using CollectorService.Common;
using CollectorService.Common.PollyPolicies;
using CollectorService.Communication.AcsCommunication;
using CollectorService.Communication.AcsCommunication.AcsApi;
using CollectorService.Metrics;
using CollectorService.Telemetry;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

// The Windows service "Vendor OpenTelemetry Collector Service": settings from appsettings.json, the ACS_*
// environment variables (section AcsEnvironment) and, on Windows, the registry (AcsRegistry, FeatureToggles).
// It scrapes the collector's metrics while it runs.
var builder = Host.CreateApplicationBuilder(args);
Program.AddCollectorServiceConfiguration(builder.Configuration);
builder.Services.AddWindowsService(options => options.ServiceName = StringConstants.CollectorServiceName);
Program.AddCollectorServices(builder.Services, builder.Configuration);
using var host = builder.Build();
await host.StartAsync();
var metricsService = host.Services.GetRequiredService<IMetricsService>();
await metricsService.StartAsync();
await host.WaitForShutdownAsync();
await metricsService.StopAsync();

public partial class Program
{
    public static void AddCollectorServiceConfiguration(IConfigurationBuilder configuration)
    {
        configuration.AddInMemoryCollection(Environment.GetEnvironmentVariables().Cast<DictionaryEntry>()
            .Where(variable => ((string)variable.Key).StartsWith("ACS_", StringComparison.Ordinal))
            .Select(variable => KeyValuePair.Create("AcsEnvironment:" + variable.Key, (string?)variable.Value)));
        if (OperatingSystem.IsWindows())
        {
            configuration.Add(new RegistrySource());
            configuration.Add(new FeatureToggleConfigurationSource());
        }
    }

    public static void AddCollectorServices(IServiceCollection services, IConfiguration configuration)
    {
        services.AddApplicationConfigurationOptionValidators(configuration);
        services.AddOptions<FeatureToggles>().Bind(configuration.GetSection(nameof(FeatureToggles)));

        services.AddSingleton<IDateTimeWrapper, DateTimeWrapper>();
        services.AddSingleton<IStopwatchFactory, StopwatchFactory>();
        services.AddSingleton<IProxyHelper, ProxyHelper>();
        services.AddSingleton<IPolicyFactory, PolicyFactory>();

        services.AddSingleton<ITelemetrySettingsService, TelemetrySettingsService>();
        services.AddSingleton<ITelemetryInstanceFactory, TelemetryInstanceFactory>();
        services.AddSingleton<ITelemetryService, TelemetryService>();

        services.AddSingleton<IAcsCertificateService, AcsCertificateService>();
        services.AddSingleton<IAcsApiHttpClientHandlerFactory, AcsApiHttpClientHandlerFactory>();
        services.AddHttpClient(StringConstants.HttpClientForAcsApi)
            .ConfigurePrimaryHttpMessageHandler(sp => sp.GetRequiredService<IAcsApiHttpClientHandlerFactory>().GetClientHandler());
        services.AddHttpClient("HttpClientForMetrics");
        services.AddSingleton<IAcsApiHttpClient, AcsApiHttpClient>();
        services.AddSingleton<IAcsCommunicationService, AcsCommunicationService>();
        services.AddSingleton<ICollectorConfigService, CollectorConfigService>();

        services.AddSingleton<IValueParser, ValueParser>();
        services.AddSingleton<IMetricsParser, MetricsParser>();
        services.AddSingleton<IMetricsDataRepository, MetricsDataRepository>();
        services.AddSingleton<IMetricsAggregatorService, MetricsAggregatorService>();
        services.AddSingleton<IMetricScraperService, MetricScraperService>();
        services.AddSingleton<IMetricsService, MetricsService>();
    }

    /// <summary>
    /// HKLM\Software\Telvonex Communications\PribeVo Server as the AcsRegistry section.
    /// </summary>
    private sealed class RegistrySource : IConfigurationSource
    {
        public IConfigurationProvider Build(IConfigurationBuilder builder) =>
            new RegistryConfigurationProvider(RegistryHive.LocalMachine, StringConstants.RegistryBaseAddressForAcs, "AcsRegistry");
    }
}
