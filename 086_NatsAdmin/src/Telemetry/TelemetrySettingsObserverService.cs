/*
 * Keeps TelemetryService's settings in line with the ACS server. Once started, a resilience
 * pipeline runs an observer that subscribes to the settings-changed event, loads the full settings
 * from the server, and then long-polls for events, applying each event's enabled flag. Errors
 * other than cancellation are logged and rethrown to the pipeline. StopAsync cancels the shared
 * token and waits for the pipeline task. Start and stop each act only once, and a stopped service
 * cannot be restarted.
 */
using System.Text.Json;
using Microsoft.Extensions.Logging;
using CollectorService.Common;
using NatsAdmin.Common;
using NatsAdmin.Common.RetryHandling;
using NatsAdmin.Communication.AcsCommunication;
using NatsAdmin.Communication.AcsCommunication.Model;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.Telemetry;

internal class TelemetrySettingsObserverService(
    ILogger<TelemetrySettingsObserverService> logger, IAcsCommunicationService acsCommunicationService,
    ITelemetryService telemetryService, IResiliencePipelineFactory resiliencePipelineFactory) :
    ITelemetrySettingsObserverService
{
    private const string NameOfTelemetrySettingsChangedEvent = "TelemetrySettingsChangedEvent";

    private readonly CancellationTokenSource ctsForTelemetrySettingsObserverTask = new();
    /// <summary>
    /// Passed to the retry pipeline as its maximum delay between attempts.
    /// </summary>
    private readonly TimeSpan maxRetryDelayUponError = TimeSpan.FromMinutes(60);
    /// <summary>
    /// How long one long-poll request may wait for events.
    /// </summary>
    private readonly TimeSpan longPollEventTimeout = TimeSpan.FromSeconds(60);
    private readonly FirstCheckGuard singleStartGuard = new();
    private readonly FirstCheckGuard singleStopGuard = new();

    private Task? telemetrySettingsObserverTask;

    public Task StartAsync(CancellationToken ct)
    {
        if (!singleStartGuard.IsFirst)
        {
            logger.LogError("Can only start the service once.");
            throw new InvalidOperationException("Can only start the service once.");
        }

        if (ctsForTelemetrySettingsObserverTask.IsCancellationRequested)
        {
            logger.LogError("The service is already stopped. It cannot be (re-)started.");
            throw new InvalidOperationException("The service is already stopped. It cannot be (re-)started.");
        }

        // The observer rethrows failures other than cancellation so this pipeline can handle them,
        // and returns normally on cancellation. The resulting task is what StopAsync awaits.
        var pipeline =
            resiliencePipelineFactory.CreateExponentialDelayRetryForeverPipeLine<Exception>(
                logger, maxRetryDelayUponError, $"{nameof(ObserveChangedTelemetrySettingsAsync)}");
        telemetrySettingsObserverTask = pipeline.ExecuteAsync(
            async (cancellationToken) => await ObserveChangedTelemetrySettingsAsync(cancellationToken),
            ctsForTelemetrySettingsObserverTask.Token).AsTask();
        return Task.CompletedTask;
    }

    public async Task StopAsync()
    {
        logger.LogDebug("Stopping the service...");
        if (!singleStopGuard.IsFirst)
        {
            logger.LogDebug("The service is already stopped");
            return;
        }

        try
        {
            logger.LogDebug("Stopping observation of telemetry settings.");
            // Cancelling ends the long-poll loop or a pending pipeline wait, which may surface as
            // OperationCanceledException below.
            await ctsForTelemetrySettingsObserverTask.CancelAsync();
            await (telemetrySettingsObserverTask ?? Task.CompletedTask);
            logger.LogDebug("Stopped observation of telemetry settings.");
            logger.LogInformation("The service was stopped.");
        }
        catch (OperationCanceledException)
        {
            logger.LogInformation("The service was stopped.");
        }
        catch (Exception e)
        {
            logger.LogError(e, "An error occurred while stopping the telemetry settings observer service.");
        }
    }

    private async Task ObserveChangedTelemetrySettingsAsync(CancellationToken ct)
    {
        try
        {
            // The subscription session id is fetched first and reused for every long poll in this
            // attempt. The full settings are read once per attempt and replace the service's
            // model.
            var telemetrySettingsChangedEventSessionId = await GetSessionIdForTelemetrySettingsChangedEventAsync(ct);
            var serverTelemetrySettings = await GetAcsServerTelemetrySettingsAsync(ct);
            // This gives TelemetryService a model, which the bool update in
            // HandleTelemetrySettingsChangedEvents needs; without a model those updates are
            // discarded.
            telemetryService.UpdateTelemetrySettings(serverTelemetrySettings);

            while (true)
            {
                var telemetrySettingsChangedEvents = await GetTelemetrySettingsChangedEventsAsync(
                    telemetrySettingsChangedEventSessionId, ct);
                HandleTelemetrySettingsChangedEvents(telemetrySettingsChangedEvents);
                // Checked after each batch, so a cancelled long poll that returned no events ends
                // the loop here.
                ct.ThrowIfCancellationRequested();
            }
        }
        catch (OperationCanceledException)
        {
            // Returning normally instead of rethrowing lets the pipeline task complete on stop.
            logger.LogDebug("Stopped observing telemetry setting changes due to cancellation.");
        }
        catch (Exception e)
        {
            logger.LogWarning(e, "Failed to observe telemetry status changes.");
            // Rethrown so the pipeline sees the failure. Any new attempt starts over with a fresh
            // subscription and a fresh settings read.
            throw;
        }
    }

    private async Task<TelemetrySettingsModel> GetAcsServerTelemetrySettingsAsync(CancellationToken ct)
    {
        var response = await acsCommunicationService.GetServerTelemetrySettingsAsync(ct);
        if (!response.IsOk)
        {
            logger.LogError("Failed to get telemetry settings from the ACS server.");
            throw new IOException("Failed to get telemetry settings from the ACS server.");
        }

        // Maps the response into the model TelemetryService stores, including the session, user
        // and environment values.
        return new TelemetrySettingsModel(
            response.ResponseData.MayShareAnonymousData, response.ResponseData.SessionId, response.ResponseData.UserId,
            response.ResponseData.DeploymentEnvironment);
    }

    private async Task<Guid> GetSessionIdForTelemetrySettingsChangedEventAsync(CancellationToken ct)
    {
        var subscribeToEventResponse = await acsCommunicationService.GetEventSubscriptionSessionIdAsync(
            [NameOfTelemetrySettingsChangedEvent], ct);
        if (!subscribeToEventResponse.IsOk)
        {
            logger.LogError(
                "Failed to get a session ID for event observation from the ACS server.");
            throw new InvalidDataException(
                "Failed to get a session ID for event observation from the ACS server.");
        }

        return subscribeToEventResponse.ResponseData;
    }

    private async Task<IEnumerable<EventDto>> GetTelemetrySettingsChangedEventsAsync(Guid sessionId, CancellationToken ct)
    {
        var getEventResponse = await acsCommunicationService.GetLongPollingEventsAsync(
            sessionId, longPollEventTimeout, ct);
        // A failed response while cancellation is requested is treated as the end of polling, not
        // as an error.
        if (!getEventResponse.IsOk && ct.IsCancellationRequested)
        {
            // This is expected; no need to log further.
            return [];
        }

        if (!getEventResponse.IsOk)
        {
            logger.LogError("Failed to get events from the ACS server.");
            throw new InvalidDataException("Failed to get events from the ACS server.");
        }

        // A lazy filter: only events named TelemetrySettingsChangedEvent are handled, and any
        // others the server returns are dropped.
        return getEventResponse.ResponseData.Where(
            item => item.EventName == NameOfTelemetrySettingsChangedEvent);
    }

    private void HandleTelemetrySettingsChangedEvents(
        IEnumerable<EventDto> telemetrySettingsChangedEvents)
    {
        foreach (var telemetrySettingsChangedEvent in telemetrySettingsChangedEvents)
        {
            logger.LogDebug("Detected an event of type {EventName}.", telemetrySettingsChangedEvent.EventName);

            try
            {
                // The cast throws if the event data is not a JsonElement. That, a deserialization
                // error or null data is logged and skips only this event; later events in the
                // batch are still applied.
                var eventData = (JsonElement)telemetrySettingsChangedEvent.EventData;
                var updatedTelemetrySettings =
                    JsonSerializer.Deserialize<TelemetrySettingsChangedEventDto>(eventData) ??
                    throw new InvalidDataException(
                        "Cannot interpret null as event data telemetry settings changed information");
                // Only the enabled flag is applied. When one batch holds several valid events, the
                // last one wins.
                telemetryService.UpdateTelemetrySettings(updatedTelemetrySettings.IsEnabled);
            }
            catch (Exception e)
            {
                logger.LogError(
                    e, "Failed to deserialize event data '{EventDataAsJson}' as telemetry settings changed information.",
                    telemetrySettingsChangedEvent.EventJsonData);
            }
        }
    }
}
