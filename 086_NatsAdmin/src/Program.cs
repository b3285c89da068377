using System.Collections;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using NatsAdmin;
using NatsAdmin.AppConfiguration;
using NatsAdmin.Common;
using NatsAdmin.Common.RetryHandling;
using NatsAdmin.Common.Serialization;
using NatsAdmin.Communication.AcsCommunication;
using NatsAdmin.Communication.HttpCommunication;
using NatsAdmin.Communication.NatsCommunication;
using NatsAdmin.ComponentOnboarding;
using NatsAdmin.NatsBroker;
using NatsAdmin.NatsBroker.CrashDetection;
using NatsAdmin.NatsBroker.CrashDetection.Model;
using NatsAdmin.NatsBroker.Monitoring;
using NatsAdmin.NatsConfiguration;
using NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;
using NatsAdmin.OS;
using NatsAdmin.Telemetry;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Acs.ServiceApi.DependencyInjection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Status;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;

// The Windows service "TELVONEX NATS Admin": settings from appsettings.json, the ACS_* environment
// variables (section AcsEnvironment) and, on Windows, the ACS server's registry key (section AcsRegistry).
var builder = Host.CreateApplicationBuilder(args);
Program.AddNatsAdminConfiguration(builder.Configuration);
builder.Services.AddWindowsService(options => options.ServiceName = "TELVONEX NATS Admin");
Program.AddNatsAdminServices(builder.Services, builder.Configuration);
builder.Services.AddHostedService<NatsAdminService>();
builder.Build().Run();

public partial class Program
{
    internal static void AddNatsAdminConfiguration(IConfigurationBuilder configuration)
    {
        configuration.AddInMemoryCollection(Environment.GetEnvironmentVariables().Cast<DictionaryEntry>()
            .Where(variable => ((string)variable.Key).StartsWith("ACS_", StringComparison.Ordinal))
            .Select(variable => KeyValuePair.Create("AcsEnvironment:" + variable.Key, (string?)variable.Value)));
        if (OperatingSystem.IsWindows())
        {
            configuration.Add(new RegistrySource());
        }
    }

    internal static void AddNatsAdminServices(IServiceCollection services, IConfiguration configuration)
    {
        services.AddApplicationConfigurationOptionValidators(configuration);
        services.AddAcsServiceApi();
        services.AddSingleton<INatsConnectionSettingsProvider, NatsConnectionSettingsProvider>();
        services.AddSingleton<INatsClientConnectionEventListener, BrokerConnectionLostEventListener>();

        services.AddSingleton<IFileReader, FileReader>();
        services.AddSingleton(typeof(ISerializerFactory<>), typeof(JsonFileSerializerFactory<>));
        services.AddSingleton<IResiliencePipelineFactory, ResiliencePipelineFactory>();
        services.AddSingleton<IServiceControllerService, ServiceControllerService>();

        services.AddSingleton<IAcsCertificateService, AcsCertificateService>();
        services.AddSingleton<IAcsApiHttpClientHandlerFactory, AcsApiHttpClientHandlerFactory>();
        services.AddHttpClient(StringConstants.HttpClientForAcsApi)
            .ConfigurePrimaryHttpMessageHandler(sp => sp.GetRequiredService<IAcsApiHttpClientHandlerFactory>().GetClientHandler());
        services.AddSingleton<IAcsApiHttpClient, AcsApiHttpClient>();
        services.AddSingleton<IAcsCommunicationService, AcsCommunicationService>();

        services.AddSingleton<ITelemetryInstanceFactory, TelemetryInstanceFactory>();
        services.AddSingleton<ITelemetryService, TelemetryService>();
        services.AddSingleton<ITelemetrySettingsObserverService, TelemetrySettingsObserverService>();
        services.AddSingleton<ITelemetryScheduleService, TelemetryScheduleService>();

        services.AddSingleton<IUserConfigurationFactory, UserConfigurationFactory>();
        services.AddSingleton<NatsUserConfigurationService>();
        services.AddSingleton<INatsUserConfigurationService>(sp => sp.GetRequiredService<NatsUserConfigurationService>());
        services.AddSingleton<IComponentPermissionsService, ComponentPermissionsService>();
        services.AddSingleton<IRequestHandler<ISyncComponentsRequestsChannelV1, SyncComponentsRequestV1, SyncComponentsReplyV1>, SyncComponentsRequestsChannelHandler>();
        services.AddSingleton<IComponentOnboardingService, ComponentOnboardingService>();

        services.AddSingleton<INatsBrokerVersionService, NatsBrokerVersionService>();
        services.AddSingleton<INatsBrokerTelemetryDataAggregationService, NatsBrokerTelemetryDataAggregationService>();
        services.AddSingleton<INatsBrokerMonitoringService, NatsBrokerMonitoringService>();

        services.AddSingleton<Func<System.Diagnostics.Eventing.Reader.EventLogQuery, IEventLogReader>>(_ => query => new EventLogReaderWrapper(query));
        services.AddSingleton<IWindowsEventLogScanner, WindowsEventLogScanner>();
        services.AddSingleton<BrokerCrashDetector>();
        services.AddSingleton<IBrokerCrashDetector>(sp => sp.GetRequiredService<BrokerCrashDetector>());
        services.AddSingleton<NatsBrokerCrashDetectionService>();
        services.AddSingleton<INatsBrokerCrashDetectionService>(sp => sp.GetRequiredService<NatsBrokerCrashDetectionService>());
        services.AddSingleton<IBrokerCrashEventObserver>(sp => sp.GetRequiredService<NatsBrokerCrashDetectionService>());
        services.AddSingleton<IWindowsEventLogObserver, WindowsEventLogObserver>();

        // Everything that reports events to the telemetry schedule.
        services.AddSingleton<ITelemetrySource>(sp => sp.GetRequiredService<NatsUserConfigurationService>());
        services.AddSingleton<ITelemetrySource>(sp => sp.GetRequiredService<INatsBrokerMonitoringService>());
        services.AddSingleton<ITelemetrySource>(sp => sp.GetRequiredService<BrokerCrashDetector>());
    }

    /// <summary>
    /// HKLM\Software\Telvonex Communications\PribeVo Server as the AcsRegistry section.
    /// </summary>
    private sealed class RegistrySource : IConfigurationSource
    {
        public IConfigurationProvider Build(IConfigurationBuilder builder) =>
            new RegistryConfigurationProvider(RegistryHive.LocalMachine, @"Software\Telvonex Communications\PribeVo Server", "AcsRegistry");
    }
}
