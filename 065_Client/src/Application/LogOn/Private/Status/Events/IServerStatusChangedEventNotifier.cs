/*
 * Passes on a server status change asynchronously.
 */
namespace Client.Application.LogOn.Private.Status.Events;

internal interface IServerStatusChangedEventNotifier
{
    Task NotifyServerStatusChangedAsync(ServerStatusChange serverStatusChange);
}
