using CollectorService.Communication.AcsCommunication.Model;

namespace CollectorService.Communication.AcsCommunication;

/// <summary>Service enabling the interaction with alarm and control service (ACS) communication system API.</summary>
public interface IAcsCommunicationService
{
    /// <summary>
    ///     Gets a session-ID that will be used for creating and subscribing to events in the ACS communication API.
    ///     If not already existing on the ACS server, it will be created automatically by the ACS server.
    ///     Normally, the ACS consumers, in our case telemetry-collector, would want this to be unique per consumer, but with our implementation one is enough.
    /// </summary>
    /// <param name="namesOfEventsToSubscribeTo">
    ///     The names of all the events to subscribe to.
    ///     Names might be incorrect and only correct event names subscriptions will apply.
    ///     Anything missing will reset the subscription, so it is important to be complete every time called.
    /// </param>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    public Task<ApiResponse<Guid>> GetEventSubscriptionSessionIdAsync(ICollection<string> namesOfEventsToSubscribeTo, CancellationToken ct);

    /// <summary>
    ///     Long polling implementation of the get-events part of the ACS communication API.
    ///     It is implemented in a way that does not consume bandwidth until a response is received or until a timeout is met.
    ///     For more information on how long polling works see:
    ///     https://en.wikipedia.org/wiki/Push_technology#:~:text=Long%20polling
    ///     .
    /// </summary>
    /// <param name="sessionId">The ID of the session that subscribes to events to get.</param>
    /// <param name="timeout">How long the long polling will last on the ACS server before timeout if no events are received.</param>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <returns>A list of events or null if some error occurs. The list will be empty if a timeout is met.</returns>
    public Task<ApiResponse<IList<EventDto>>> GetLongPollingEventsAsync(Guid sessionId, TimeSpan timeout, CancellationToken ct);

    /// <summary>
    ///     Contact the ACS server to get server telemetry settings, which tells whether we're allowed to send telemetry or not.
    /// </summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <returns>The server telemetry settings.</returns>
    public Task<ApiResponse<TelemetrySettingsDto>> GetServerTelemetrySettingsAsync(CancellationToken ct);

    /// <summary>
    ///     Gets the API-version that is reported from the ACS server.
    /// </summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <returns>The version the ACS server is currently running.</returns>
    public Task<ApiResponse<VersionDto>> GetApiVersionAsync(CancellationToken ct);

    /// <summary>
    ///     Gets the system information from the ACS communication API.
    /// </summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <returns>Information about the ACS API.</returns>
    public Task<ApiResponse<SystemDto>> GetSystemInformationAsync(CancellationToken ct);
}
