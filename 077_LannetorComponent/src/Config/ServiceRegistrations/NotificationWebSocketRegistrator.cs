using NotificationWebSocket;
using NotificationWebSocket.Client;
using Lannetor.Component.WebSockets;
using Lannetor.Component.WebSockets.Consumers;

namespace Lannetor.Component.Config.ServiceRegistrations;

/// <summary>
/// Registers WebSocket services, clients, and hosted background connections.
/// </summary>
public static class NotificationWebSocketRegistrator
{
    public static IServiceCollection ConfigureNotificationWebSocket(
        this IServiceCollection services)
    {
        // Register NotificationWebSockets dependencies.
        services.AddScoped<IConnectionHeaderProvider, LanneTorConnectHeaderScopedProvider>();
        services.AddScoped<INotificationWebSocketClient, NotificationWebSocketClient>();
        services.AddScoped<IStompMessageHandler, StompMessageHandler>();
        // The singleton cannot hold the scoped client or handler directly and needs a scope to use
        // them.
        services.AddSingleton<INotificationWebSocketService, NotificationWebSocketService>();
        
        // Register our consumers.
        services.AddScoped<ILanneTorConnectHeaderScopedProvider, LanneTorConnectHeaderScopedProvider>();
        // LanneTorConnectHeaderScopedProvider is registered above under two interfaces. Each
        // registration builds its own instance, so the two interfaces do not share state within a
        // scope. The handlers are registered by class and must be requested that way.
        services.AddScoped<NotificationWebsocketTargetsHandler>();
        services.AddScoped<NotificationWebsocketAudioFilesHandler>();
        services.AddScoped<NotificationWebsocketVolumeControllerHandler>();
        services.AddScoped<NotificationWebsocketAudioSessionHandler>();
        
        return services;
    }
}
