/*
 * Hands out ServerStatusChangedEventNotifier instances. Each one pairs the single shared delays
 * configuration with the callback the caller supplies.
 */
using System;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.LogOn.Private.Status.Events;

/// <summary>
/// One provider is shared, yet Provide builds a new notifier on every call, so each caller gets its
/// own instance.
/// </summary>
[SingleInstance]
internal class ServerStatusChangedEventNotifierProvider : IServerStatusChangedEventNotifierProvider
{
    private readonly IServerStatusChangedEventNotifierDelays serverStatusChangedEventNotifierDelays;

    public ServerStatusChangedEventNotifierProvider(IServerStatusChangedEventNotifierDelays serverStatusChangedEventNotifierDelays)
    {
        this.serverStatusChangedEventNotifierDelays = serverStatusChangedEventNotifierDelays;
    }

    public IServerStatusChangedEventNotifier Provide(Action<ServerStatusChangedEventArgs> serverStatusChangedAction)
    {
        return new ServerStatusChangedEventNotifier(serverStatusChangedEventNotifierDelays, serverStatusChangedAction);
    }
}
