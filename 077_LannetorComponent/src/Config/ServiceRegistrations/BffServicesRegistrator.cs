/*
 * Registers the backend-for-frontend services: two singletons and nine scoped services, returning
 * the collection for chaining. Scoped services get one instance per DI scope, which in ASP.NET
 * Core is one per HTTP request, while the singletons live for the whole application.
 */
using Lannetor.Component.BFF.Aam.Announcements.Services;
using Lannetor.Component.BFF.Aam.Connection.Services;
using Lannetor.Component.BFF.Aam.Settings.Services;
using Lannetor.Component.BFF.Aam.Target.Services;
using Lannetor.Component.BFF.FeatureFlags.Services;
using Lannetor.Component.BFF.Shared.Services;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.Config.Extensions.DependencyInjection;
using Lannetor.Component.Core.Target.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.ServiceRegistrations;

public static class BffServicesRegistrator
{
    public static IServiceCollection RegisterBffServices(this IServiceCollection services)
    {
        services.AddSingleton<IBonjourService, BonjourService>();
        // Uses a three-type-argument AddSingleton overload from the project's own extensions
        // namespace, mapping both the publisher and the subscriber interface to
        // WebSocketSubscriptionService with singleton lifetime.
        services.AddSingleton<IWebSocketPublisher, IWebSocketSubscriber, WebSocketSubscriptionService>(); // websocket management
        services.AddScoped<ISettingsNotificationService, SettingsNotificationService>();
        services.AddScoped<ITargetOptionsService, TargetOptionsService>();
        services.AddScoped<IBffDeviceService, BffDeviceService>();
        services.AddScoped<IBffAamConnectionService, BffAamConnectionService>();
        services.AddScoped<IAnnouncementsService, AnnouncementsService>();
        services.AddScoped<IPagingService, PagingService>();
        services.AddScoped<IBffTargetService, BffTargetService>();
        services.AddScoped<IFeatureFlagsService, FeatureFlagsService>();
        services.AddScoped<IBffSettingsService, BffSettingsService>();
        return services;
    }
}
