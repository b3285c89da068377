
/*
 * Provides an awaitable delay used when server status changes are notified.
 */
namespace Client.Application.LogOn.Private.Status.Events;

public interface IServerStatusChangedEventNotifierDelays
{
    Task ServerStatusChangedDelayAsync();
}
