using EdgeHostComponent.Models;
using EdgeHostComponent.Services;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;
using Telvonex.Acs.ServiceApi.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Serilog;
using Serilog.Extensions.Hosting;
using System.Text.Json;

namespace EdgeHostComponent.Configuration
{
    /// <summary>
    /// Production is pinned to zero, so an unset or default value of this enum means Production.
    /// </summary>
    public enum DeploymentEnvironment
    {
        /// <summary>
        /// Represents the production environment.
        /// </summary>
        Production = 0,

        /// <summary>
        /// Represents the development deployment environment.
        /// </summary>
        Development,

        /// <summary>
        /// Represents the test deployment environment.
        /// </summary>
        Test
    }

    /// <summary>
    /// Provides extension methods for configuring application startup,
    /// including configuration binding, service registration, and background service setup.
    /// Ensures all required configuration sections are properly validated.
    /// </summary>
    public static class StartupConfigurationExtensions
    {
        #region public methods    

        /// <summary>
        /// Configures and validates application settings used throughout service execution.
        /// 
        /// This method:
        /// 1. Validates the presence and structure of all required configuration sections:
        ///    - ACSEnvironment (required): Defines ACS environment settings and component data path
        ///    - ComponentSettings (required): Contains component-specific configurations including logging paths
        /// 2. Throws InvalidOperationException if any required section is missing or invalid
        /// 3. Configures strongly-typed settings for:
        ///    - ACS Environment
        ///    - Component Settings
        /// 
        /// All configuration sections are required and the service will fail to start if any are missing.
        /// </summary>
        /// <param name="services">The service collection to add configurations to</param>
        /// <param name="configuration">The application configuration containing the required settings</param>
        /// <returns>The service collection for chaining</returns>
        /// <exception cref="InvalidOperationException">Thrown when any required configuration section is missing or invalid</exception>
        public static IServiceCollection ConfigureSettings(this IServiceCollection services,
            IConfiguration configuration)
        {
            // Validate and configure ACS Environment settings
            var acsEnvironmentSection = configuration.GetSection(nameof(AcsEnvironment));
            // Get returns null when the section is absent or empty, so a missing section stops
            // startup here instead of failing later on first use.
            var acsEnvironment = acsEnvironmentSection.Get<AcsEnvironment>()
                ?? throw new InvalidOperationException($"Missing or invalid configuration section: {nameof(AcsEnvironment)}");

            // Validate and configure Component Settings
            var componentEnvironmentSection = configuration.GetSection(nameof(ComponentSettings));
            // Checked before the log path is built, because the file name below comes from these
            // settings.
            var componentSettings = componentEnvironmentSection.Get<ComponentSettings>() ?? throw new InvalidOperationException($"Missing or invalid configuration section: {nameof(ComponentSettings)}");

            // Build the component log file path
            var componentLogPath = Path.Combine(acsEnvironment.AcsComponentDataPath, "Logs", componentSettings.EdgeHostComponentLogFileName);

            // Logging needs the path built from both sections, so it is set up only after both
            // have been read and checked.
            ConfigureLogging(services, componentLogPath, configuration);

            // Binds the live sections for IOptions consumers; the objects read above are used only
            // to build the log path and are not registered.
            services.Configure<ComponentSettings>(componentEnvironmentSection);
            services.Configure<AcsEnvironment>(acsEnvironmentSection);            

            return services;
        }

        /// <summary>
        /// Configures required service dependencies for the application
        /// </summary>
        /// <param name="services">The service collection to add services to</param>
        /// <returns>The service collection for chaining</returns>
        public static IServiceCollection ConfigureDependencies(this IServiceCollection services)
        {            
            // Singletons live for the whole host, so these services must not hold state scoped to
            // one message.
            services.AddSingleton<IEdgeHostComponentClient, EdgeHostComponentClient>();
            services.AddSingleton<INatsConnectionSettingsProvider, NatsConnectionSettingsProvider>();
            
            services.AddSingleton<IEdgeHostManagementService, EdgeHostManagementService>();
            services.AddSingleton<IPowerShellProcessWrapper, PowerShellProcessWrapper>();

            // Registers the ACS service API services that the NATS-related registrations above are
            // used with.
            services.AddAcsServiceApi();

            return services;
        }

        /// <summary>
        /// Registers the Edge Host Component background service for hosting.
        /// </summary>
        /// <param name="services">The service collection to add the background service to.</param>
        /// <returns>The service collection for chaining.</returns>
        public static IServiceCollection ConfigureBackgroundServices(this IServiceCollection services)
        {
            // The host starts this service and keeps it running, so the singletons it needs must
            // be registered before the host is built.
            services.AddHostedService<Services.EdgeHostComponentBackgroundService>();

            return services;
        }
        #endregion

        #region private methods
        private static IServiceCollection ConfigureLogging(this IServiceCollection services, string logPath, IConfiguration configuration)
        {
            // File sink settings are fixed in code, and other sinks and levels come from
            // configuration. With rolling on size turned on, a new file is started once a file reaches 1
            // GiB (1073741824 bytes). At most 31 log files are kept.
            services.AddSerilog((sp, lc) => lc
                .ReadFrom.Configuration(configuration)
                .WriteTo.File(logPath,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] ({SourceContext}) {Message}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1073741824,
                    retainedFileCountLimit: 31,
                    rollOnFileSizeLimit: true));

            return services;
        }

        #endregion
    }
}
