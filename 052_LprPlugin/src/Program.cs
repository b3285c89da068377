using Lpr.Plugin.Configuration;
using Lpr.Plugin.Connections;
using Lpr.Plugin.DeviceEvents;
using Lpr.Plugin.ExternalData;
using Lpr.Plugin.LicensePlateEvents;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lpr.Plugin
{
    internal class Program
    {
        private static string log4netConfigFilePath;

        private static void Main(string[] args)
        {
            var loggingConfiguration = new LoggingConfiguration();
            loggingConfiguration.Configure();
            log4netConfigFilePath = loggingConfiguration.ConfigFilePath;

            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args).UseWindowsService()
                .ConfigureLogging((hostingContext, logging) =>
                {
#if DEBUG
                    logging.SetMinimumLevel(LogLevel.Trace);
#else
                    logging.SetMinimumLevel(LogLevel.Information);
#endif
                    logging.AddLog4Net(log4netConfigFilePath, watch: true);
                })
                .ConfigureServices((hostContext, services) =>
                {
                    var logger = new Logger<RegistryService>(new LoggerFactory());

                    services.AddSingleton<IConfigurationService, ConfigurationService>();
                    services.AddSingleton<IRegistryService, RegistryService>();

                    IConfigurationService configurationService = new ConfigurationService(new RegistryService(logger));
                    var configuration = configurationService.GetACSServerConfiguration();

                    services.AddSingleton(configuration);
                    services.AddSingleton<ICertificateService, CertificateService>();
                    services.AddSingleton<IExternalDataService, ExternalDataService>();
                    services.AddSingleton<IDeviceEventService, DeviceEventService>();
                    services.AddSingleton<IHttpClientFactory, HttpClientFactory>();
                    services.AddSingleton<ILicensePlateEventService, LicensePlateEventService>();
                    services.AddHostedService<LprPlugin>();
                });
    }
}
