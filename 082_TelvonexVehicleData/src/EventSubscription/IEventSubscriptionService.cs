namespace Telvonex.Vehicle.Data.EventSubscription;

/// <summary>
/// Provides methods for event subscriptions
/// </summary>
public interface IEventSubscriptionService
{
    /// <summary>
    /// Gets a new eventsubscription session id from PribeVo
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    /// <returns>True or False on call success</returns>
    Task<bool> GetEventSubscriptionSessionIdAsync(CancellationToken ct);
    /// <summary>
    /// Long polling service to get events from PribeVo
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    Task GetLongPollingEventsAsync(CancellationToken ct);
}
