/*
 * Wires the dependency injection container for several run modes: the filter and full service set
 * for normal operation, the hosted background workers, a configuration-sheet set and a reduced
 * uninstall set. Each method is an extension on IServiceCollection and only adds registrations.
 * Nothing is built until the provider resolves it, except TelemetryData, which is created once
 * each time a method that registers it runs. RegisterConfigSheetServices and
 * RegisterUninstallServices repeat many registrations from RegisterServices, sometimes with other
 * lifetimes. A service added or changed in one set therefore has to be matched in the other sets
 * that use it.
 */
using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.ComponentConfiguration;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Service.Component;
using Telvonex.Vehicle.Data.Device;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.EventSubscription;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.Filters;
using Telvonex.Vehicle.Data.Group;
using Telvonex.Vehicle.Data.LicensePlate;
using Telvonex.Vehicle.Data.LicensePlate.Model;
using Telvonex.Vehicle.Data.Security;
using Telvonex.Vehicle.Data.Service;
using Telvonex.Vehicle.Data.Service.BackgroundServices;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.Service.SpeedMonitoring;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.UserPermission;
using Telvonex.Vehicle.Data.UserPermission.Model;
using Telvonex.Vehicle.Data.View;
using Telvonex.Vehicle.Data.WebPage;
using Microsoft.Extensions.DependencyInjection;

namespace Telvonex.Vehicle.Data.Common
{
    internal static class ServiceExtensions
    {

        /// <summary>
        /// Scoped, so one filter instance serves one request scope when it is resolved through the
        /// container.
        /// </summary>
        internal static void RegisterFilters(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddScoped<AuthorizationFilterVerifyRequest>();
        }

        internal static void RegisterServices(this IServiceCollection serviceCollection)
        {
            // The repositories and the group and license plate device services are scoped here,
            // one instance per scope, while the config-sheet set registers the same types as
            // singletons.
            serviceCollection.AddScoped<DataAccess.Repositories.IGroupRepository, DataAccess.Repositories.GroupRepository>();
            serviceCollection.AddScoped<IGroupService, GroupService>();
            serviceCollection.AddScoped<DataAccess.Repositories.IDeviceRepository, DataAccess.Repositories.DeviceRepository>();
            serviceCollection.AddScoped<ILicensePlateDeviceService, LicensePlateDeviceService>();
            serviceCollection.AddScoped<DataAccess.Repositories.ILicensePlateRepository, DataAccess.Repositories.LicensePlateRepository>();

            serviceCollection.AddSingleton<IConfigurationService, ConfigurationService>();
            serviceCollection.AddSingleton<IRegistryService, RegistryService>();
            // The instance is built here, when this method runs rather than on first resolve, and
            // every consumer gets that same object.
            serviceCollection.AddSingleton<TelemetryData>(new TelemetryData());

            // The factory runs once, on the first resolve of Configuration, and its result is kept
            // as a singleton; it is not re-run afterwards.
            serviceCollection.AddSingleton<Configuration>(s => s.GetRequiredService<IConfigurationService>().GetACSServerConfiguration());

            // Built from the resolved Configuration, so resolving IAuthenticator also triggers the
            // configuration load; the first constructor argument is an empty string and the second
            // is the string form of ExternalApiKey.
            serviceCollection.AddSingleton<IAuthenticator>(s => new BasicAuthenticator(string.Empty, s.GetRequiredService<Configuration>().ExternalApiKey.ToString()));
            serviceCollection.AddSingleton<ITelemetryService, TelemetryService>();

            serviceCollection.AddSingleton<IViewService, ViewService>();
            serviceCollection.AddSingleton<IUserPermissionService, UserPermissionService>();

            serviceCollection.AddSingleton<ICameraService, CameraService>();
            serviceCollection.AddSingleton<ICertificateService, CertificateService>();
            serviceCollection.AddSingleton<IExternalDataService, ExternalDataService>();

            serviceCollection.AddSingleton<IEventSubscriptionService, EventSubscriptionService>();

            serviceCollection.AddSingleton<ITelvonexHttpClientFactory, TelvonexHttpClientFactory>();

            serviceCollection.AddSingleton<IServiceHelper, ServiceHelper>();

            serviceCollection.AddSingleton<IComponentService, ComponentService>();

            // Two implementations share IEventService. Injecting IEventService yields the last one
            // registered, LicensePlateEventService, while injecting IEnumerable<IEventService>
            // yields both in this order, so reordering or removing one changes what consumers
            // receive.
            serviceCollection.AddSingleton<IEventService, SpeedMonitorEventService>();
            serviceCollection.AddSingleton<IEventService, LicensePlateEventService>();
            serviceCollection.AddSingleton<ILatestEventsService, LatestEventsService>();

            serviceCollection.AddSingleton<IAcapService, AcapService>();
            serviceCollection.AddSingleton<IFileService, FileService>();
            serviceCollection.AddSingleton<ILicensePlateListService, LicensePlateListService>();
            serviceCollection.AddSingleton<IParser<LicensePlateItemModel>, LicensePlateXmlParser>();

            serviceCollection.AddSingleton<IWebPageService, WebPageService>();

            serviceCollection.AddSingleton<ILogService, LogService>();

            serviceCollection.AddSingleton<ILicensePlateImageService, LicensePlateImageService>();

            serviceCollection.AddSingleton<DataValidation.IDataValidationService, DataValidation.DataValidationService>();

            // Each closed generic CacheService is its own singleton, so the camera list, Acap,
            // license plate lists, permissions, byte arrays and list info each get a separate
            // cache instance.
            serviceCollection.AddSingleton<ICacheService<ApiEnvelopeModel<System.Collections.Immutable.IImmutableList<Camera.Model.Camera>>>,
                CacheService<ApiEnvelopeModel<System.Collections.Immutable.IImmutableList<Camera.Model.Camera>>>>();
            serviceCollection.AddSingleton<ICacheService<Acap>, CacheService<Acap>>();
            serviceCollection.AddSingleton<ICacheService<LicensePlateLists>, CacheService<LicensePlateLists>>();
            serviceCollection.AddSingleton<ICacheService<UserPermissions>, CacheService<UserPermissions>>();
            serviceCollection.AddSingleton<ICacheService<byte[]>, CacheService<byte[]>>();
            serviceCollection.AddSingleton<ICacheService<LicensePlateListsInfo>, CacheService<LicensePlateListsInfo>>();

            serviceCollection.AddSingleton<Security.AcsEndpointRegistration.IEndpointRegistrationService, Security.AcsEndpointRegistration.EndpointRegistrationService>();

            // Adds the ILoggerFactory and ILogger<T> services that injected loggers depend on.
            serviceCollection.AddLogging();
        }

        internal static void RegisterWorkers(this IServiceCollection serviceCollection)
        {
            // The generic host starts hosted services in registration order and stops them in
            // reverse, so VehicleComponent starts before the event and database sync workers.
            serviceCollection.AddHostedService<VehicleComponent>();
            serviceCollection.AddHostedService<EventBackgroundService>();
            serviceCollection.AddHostedService<DatabaseSyncBackgroundService>();
        }

        internal static void RegisterConfigSheetServices(this IServiceCollection serviceCollection)
        {
            // Both the context and its options are transient, so each resolve creates a new
            // VehicleDataContext, and any singleton that takes one keeps the instance it received
            // when it was built.
            serviceCollection.AddDbContext<DataAccess.VehicleDataContext>(ServiceLifetime.Transient, ServiceLifetime.Transient);
            serviceCollection.AddSingleton<IAcapService, AcapService>();
            serviceCollection.AddSingleton<ITelvonexHttpClientFactory, TelvonexHttpClientFactory>();
            serviceCollection.AddSingleton<ICacheService<Acap>, CacheService<Acap>>();
            serviceCollection.AddSingleton<ICacheService<ApiEnvelopeModel<System.Collections.Immutable.IImmutableList<Camera.Model.Camera>>>, CacheService<ApiEnvelopeModel<System.Collections.Immutable.IImmutableList<Camera.Model.Camera>>>>();
            serviceCollection.AddSingleton<ICacheService<UserPermissions>, CacheService<UserPermissions>>();
            serviceCollection.AddSingleton<ICacheService<LicensePlateLists>, CacheService<LicensePlateLists>>();
            serviceCollection.AddSingleton<ICacheService<LicensePlateListsInfo>, CacheService<LicensePlateListsInfo>>();
            serviceCollection.AddSingleton<DataAccess.Repositories.IDeviceRepository, DataAccess.Repositories.DeviceRepository>();
            serviceCollection.AddSingleton<ICameraService, CameraService>();
            serviceCollection.AddSingleton<ICertificateService, CertificateService>();
            serviceCollection.AddSingleton<IConfigurationService, ConfigurationService>();
            serviceCollection.AddSingleton<IFileService, FileService>();
            serviceCollection.AddSingleton<IGroupService, GroupService>();
            serviceCollection.AddSingleton<DataAccess.Repositories.IGroupRepository, DataAccess.Repositories.GroupRepository>();
            serviceCollection.AddSingleton<ILatestEventsService, LatestEventsService>();
            serviceCollection.AddSingleton<ILicensePlateDeviceService, LicensePlateDeviceService>();
            serviceCollection.AddSingleton<ILicensePlateListService, LicensePlateListService>();
            serviceCollection.AddSingleton<DataAccess.Repositories.ILicensePlateRepository, DataAccess.Repositories.LicensePlateRepository>();
            serviceCollection.AddSingleton<ILogService, LogService>();
            // A single memory cache instance is shared across this whole container.
            serviceCollection.AddSingleton<Microsoft.Extensions.Caching.Memory.IMemoryCache, Microsoft.Extensions.Caching.Memory.MemoryCache>();
            serviceCollection.AddSingleton<IParser<LicensePlateItemModel>, LicensePlateXmlParser>();
            serviceCollection.AddSingleton<IRegistryService, RegistryService>();
            serviceCollection.AddSingleton<TelemetryData>(new TelemetryData());
            // Resolving Configuration depends on IConfigurationService registered above. Because
            // resolution is lazy, the order of these lines does not matter, only that both are
            // present when Configuration is first requested.
            serviceCollection.AddSingleton<Configuration>(s => s.GetRequiredService<IConfigurationService>().GetACSServerConfiguration());
            serviceCollection.AddSingleton<IServiceHelper, ServiceHelper>();
            serviceCollection.AddSingleton<IUserPermissionService, UserPermissionService>();
        }

        /// <summary>
        /// Registers a reduced set: camera, external data, registry, certificate and configuration
        /// services, plus the HTTP client factory, telemetry, view service and camera cache. No
        /// repositories, workers or database context are added.
        /// </summary>
        internal static void RegisterUninstallServices(this IServiceCollection serviceCollection)
        {

            serviceCollection.AddSingleton<ICameraService, CameraService>();
            serviceCollection.AddSingleton<IExternalDataService, ExternalDataService>();
            serviceCollection.AddSingleton<IServiceHelper, ServiceHelper>();
            serviceCollection.AddSingleton<IRegistryService, RegistryService>();
            serviceCollection.AddSingleton<ICertificateService, CertificateService>();
            serviceCollection.AddSingleton<IConfigurationService, ConfigurationService>();
            serviceCollection.AddSingleton<Configuration>(s => s.GetRequiredService<IConfigurationService>().GetACSServerConfiguration());
            serviceCollection.AddSingleton<ITelvonexHttpClientFactory, TelvonexHttpClientFactory>();
            serviceCollection.AddSingleton<TelemetryData>(new TelemetryData());
            serviceCollection.AddSingleton<IViewService, ViewService>();
            serviceCollection.AddSingleton<ICacheService<ApiEnvelopeModel<System.Collections.Immutable.IImmutableList<Camera.Model.Camera>>>, CacheService<ApiEnvelopeModel<System.Collections.Immutable.IImmutableList<Camera.Model.Camera>>>>();

        }
    }
}
