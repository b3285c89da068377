/*
 * Creates a status change notifier that reports through the given callback action.
 */
namespace Client.Application.LogOn.Private.Status.Events;

internal interface IServerStatusChangedEventNotifierProvider
{
    IServerStatusChangedEventNotifier Provide(Action<ServerStatusChangedEventArgs> serverStatusChangedAction);
}
