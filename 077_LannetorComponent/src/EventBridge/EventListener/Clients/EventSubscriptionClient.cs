/*
 * Both methods post a request to the ACS event subscription facade through an IAcsClient and
 * deserialize the reply. GetEventSessionAsync sends the subscription list to open a session.
 * GetEventsAsync polls that session by its id for pending events. Each call resolves its own
 * client from a fresh DI scope. Failures reach the caller as EventListenerException wrapping the
 * original error; the one exception is a cancelled poll.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.EventBridge.EventListener.Exceptions;

namespace Lannetor.Component.EventBridge.EventListener.Clients;

/// <summary>
/// Client for managing ACS event subscription sessions and polling for events.
/// </summary>
public class EventSubscriptionClient : IEventSubscriptionClient
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<EventSubscriptionClient> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="EventSubscriptionClient"/> class.
    /// </summary>
    /// <param name="serviceProvider">The service provider instance.</param>
    /// <param name="logger">The logger instance.</param>
    public EventSubscriptionClient(
        IServiceProvider serviceProvider,
        ILogger<EventSubscriptionClient> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task<GetEventsSessionResponseDto?> GetEventSessionAsync(
        SubscriptionListDto subscriptionList,
        CancellationToken ct)
    {
        try
        {
            // A new scope per call means the IAcsClient and any scoped dependencies are disposed
            // when the method returns, so nothing is held between calls.
            using var scope = _serviceProvider.CreateScope();
            var client = scope.ServiceProvider.GetRequiredService<IAcsClient>();

            var response = await client.SendRequestAsync(
                HttpMethod.Post,
                "EventSubscriptionFacade/GetEventsSession",
                ct,
                subscriptionList).ConfigureAwait(false);

            return await client.DeserializeResponseAsync<GetEventsSessionResponseDto>(response, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogError("Failed to get event session");
            // Any failure, including deserialization, is rethrown with the original as inner
            // exception, so callers only need to catch EventListenerException.
            throw new EventListenerException("Failed to get event session", e);
        }
    }

    /// <inheritdoc />
    public async Task<List<EventResponseDto>> GetEventsAsync(string sessionId, CancellationToken ct)
    {
        try
        {
            using var scope = _serviceProvider.CreateScope();
            var client = scope.ServiceProvider.GetRequiredService<IAcsClient>();

            var response = await client.SendRequestAsync(
                HttpMethod.Post,
                "EventSubscriptionFacade/GetEvents",
                ct,
                new GetEventsRequestDto { SessionId = sessionId }).ConfigureAwait(false);

            // A non-success status throws here instead of attempting to deserialize the body, and
            // lands in the general catch below.
            response.EnsureSuccessStatusCode();

            return await client.DeserializeResponseAsync<List<EventResponseDto>>(response, ct).ConfigureAwait(false);
        }
        catch (TaskCanceledException)
        {
            // A TaskCanceledException returns an empty list rather than throwing, so a cancelled
            // poll looks to the caller like a poll with no events.
            _logger.LogWarning("Getting events for session {SessionId} was cancelled.", sessionId);
            return [];
        }
        catch (Exception ex)
        {
            _logger.LogError("Failed to get events for session {SessionId}", sessionId);
            throw new EventListenerException("Failed to get events from ACS for event session", ex);
        }
    }
}
