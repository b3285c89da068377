/*
 * Groups the component's dependency-injection registrations into five private sets: core services,
 * event-bridge parsers and listener, data repositories, logging services and target services. One
 * public extension chains all five onto the same collection. The listener, cache-state, language
 * and system-info types are singletons, with one instance for the host's life. Every other type
 * registered here is scoped, so one instance is shared within each request or manually created
 * scope. Nothing is resolved here; these calls only record interface-to-class mappings for later
 * resolution.
 */
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AamConnection.Services;
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Services;
using Lannetor.Component.Core.AcsLogging.Events.Services;
using Lannetor.Component.Core.AcsTriggers.Listener;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Core.Cache;
using Lannetor.Component.Core.Data.AudioSessions.Repository;
using Lannetor.Component.Core.Data.DismissedMessages.Repository;
using Lannetor.Component.Core.Data.Settings.Repository;
using Lannetor.Component.Core.Data.UserPermissions.Repository;
using Lannetor.Component.Core.Data.WebPages.Repository;
using Lannetor.Component.Core.Destination;
using Lannetor.Component.Core.Device;
using Lannetor.Component.Core.DismissedMessages.Services;
using Lannetor.Component.Core.Language.Clients;
using Lannetor.Component.Core.Language.Services;
using Lannetor.Component.Core.ServerInfo.Services;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Shared.Services;
using Lannetor.Component.Core.StreamingProfiles.Services;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.UserPermissions.Services;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Config.AcsSystemInfo.Services;
using Lannetor.Component.EventBridge.EventListener;
using Lannetor.Component.EventBridge.EventListener.Parsers;

namespace Lannetor.Component.Config.ServiceRegistrations;

/// <summary>
/// Registers core application services, repositories, and logging services.
/// </summary>
public static class CoreServicesRegistrator
{
    /// <summary>
    /// This is the entry point called on the host's service collection, and it returns that same
    /// collection so further registrations can be chained after it.
    /// </summary>
    public static IServiceCollection RegisterCoreServices(
        this IServiceCollection services)
    {
        // No interface is registered twice across the five groups, so the order of these calls
        // does not change which implementation is resolved. If a duplicate is added later, the
        // last registration wins whenever a single instance is resolved.
        return services
            .AddCoreServices()
            .AddEventBridgeServices()
            .AddRepositoryServices()
            .AddLoggingServices()
            .AddTargetServices();
    }

    private static IServiceCollection AddCoreServices(this IServiceCollection services)
    {
        // These five live for the whole host, so whatever state they hold is shared by every
        // request and scope. A singleton that needs a scoped service has to open its own scope
        // rather than keep one.
        services.AddSingleton<IAcsTriggerListener, AcsTriggerListener>();
        services.AddSingleton<IAamConnectionListener, AamConnectionListener>();
        services.AddSingleton<ICacheStateManager, CacheStateManager>();
        services.AddSingleton<ILanguageService, LanguageService>();
        services.AddSingleton<IAcsSystemInfoService, AcsSystemInfoService>();
        
        // From here on, each service gets one instance per scope. For example, two services
        // resolved in the same scope that both depend on ISettingsService receive the same
        // ISettingsService instance.
        services.AddScoped<IAcsActionService, AcsActionService>();
        services.AddScoped<IZoneStatusService, ZoneStatusService>();
        services.AddScoped<ISettingsService, SettingsService>();
        services.AddScoped<IDismissedMessageService, DismissedMessageService>();
        services.AddScoped<IWebPageService, WebPageService>();
        services.AddScoped<IWebPageFeatureService, WebPageFeatureService>();
        services.AddScoped<IComponentWebPageService, ComponentWebPageService>();
        services.AddScoped<IZoneWebPageService, ZoneWebPageService>();
        services.AddScoped<ICryptographyService, CryptographyService>();
        services.AddScoped<IUserPermissionsService, UserPermissionService>();
        services.AddScoped<IServerInfoService, ServerInfoService>();
        services.AddScoped<IAcsTriggersService, AcsTriggersService>();
        services.AddScoped<IAamConnectionService, AamConnectionService>();
        services.AddScoped<IStreamingProfilesService, StreamingProfilesService>();
        services.AddScoped<IOneUseAamSettingsService, OneUseAamSettingsService>();
        services.AddScoped<IAudioFilesService, AudioFilesService>();
        services.AddScoped<IAudioSessionsService, AudioSessionsService>();
        services.AddScoped<IVolumeControllersService, VolumeControllersService>();
        services.AddScoped<IVolumeControllerOptionsService, VolumeControllerOptionsService>();
        services.AddScoped<ILanguageClient, LanguageClient>();
        // This is registered by concrete class with no interface, so it must be requested as
        // CertificateService. The AAM handler setup in HttpClientsRegistrator resolves it exactly
        // that way.
        services.AddScoped<CertificateService>();

        return services;
    }
    
    private static IServiceCollection AddEventBridgeServices(this IServiceCollection services)
    {
        // All three are singletons, so the listener can take the parsers without a lifetime
        // mismatch. None of them can hold a scoped service for the host's life.
        services.AddSingleton<IWebPageFeatureEventParser, WebPageFeatureEventParser>();
        services.AddSingleton<IPluginActionEventParser, PluginActionEventParser>();
        services.AddSingleton<IAcsEventListener, AcsEventListener>();

        return services;
    }

    private static IServiceCollection AddRepositoryServices(this IServiceCollection services)
    {
        // Repositories are scoped, so services resolved in the same scope share one repository
        // instance and whatever it tracks.
        services.AddScoped<IAamSettingsRepository, AamSettingsRepository>();
        services.AddScoped<IAudioSessionRepository, AudioSessionRepository>();
        services.AddScoped<IUserPermissionRepository, UserPermissionRepository>();
        services.AddScoped<IWebPageRepository, WebPageRepository>();
        services.AddScoped<IDismissedMessageRepository, DismissedMessageRepository>();
        
        return services;
    }

    private static IServiceCollection AddLoggingServices(this IServiceCollection services)
    {
        services.AddScoped<IAlarmLoggingService, AlarmLoggingService>();
        services.AddScoped<IEventLoggingService, EventLoggingService>();
        services.AddScoped<IAuditLoggingService, AuditLoggingService>();
        
        return services;
    }

    private static IServiceCollection AddTargetServices(this IServiceCollection services)
    {
        services.AddScoped<IZoneService, ZoneService>();
        services.AddScoped<IDeviceService, DeviceService>();
        services.AddScoped<IDestinationService, DestinationService>();
        services.AddScoped<ITargetService, TargetService>();
        services.AddScoped<ITargetOptionsService, TargetOptionsService>();

        return services;
    }
}
