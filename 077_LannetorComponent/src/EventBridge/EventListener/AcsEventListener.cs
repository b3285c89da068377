/*
 * Runs a long-polling loop that pulls events from the PribeVo event service and republishes them
 * as MassTransit bus messages. A session ID from ConfigureAcsEventSubscription is needed before
 * polling; each poll passes it to GetEventsAsync. Responses are split by event name across three
 * parsers into one ComponentEvents batch, then published category by category. JSON or listener
 * errors pause telemetry, wait on a growing backoff and rebuild the session. The first successful
 * poll after that restores telemetry from server settings. Any other error is rethrown and ends
 * the loop.
 */
using Lannetor.Component.Telemetry.Clients;
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Bus.Messages.Actions;
using Lannetor.Component.Config.Telemetry.Clients;
using Lannetor.Component.EventBridge.EventListener.Clients;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.EventBridge.EventListener.Exceptions;
using Lannetor.Component.EventBridge.EventListener.Parsers;
using Lannetor.Component.Properties.Translations;
using Lannetor.Component.Telemetry;
using MassTransit;

namespace Lannetor.Component.EventBridge.EventListener;

public class AcsEventListener(
    IBus bus,
    ILogger<AcsEventListener> logger,
    IPluginActionEventParser pluginActionEventParser,
    IWebPageFeatureEventParser webPageFeatureEventParser,
    IEventSubscriptionClient eventSubscriptionClient,
    ITelemetryService telemetryService,
    ITelemetryClient telemetryClient
    ) : IAcsEventListener
{
    /// <summary>
    /// Number of consecutive failed polling rounds, raised by GetBackoffTime and cleared only when
    /// a later poll succeeds.
    /// </summary>
    private int retries;
    /// <summary>
    /// Null means no usable session; the polling loop treats that as an error rather than calling
    /// the service.
    /// </summary>
    private string? sessionId;

    /// <summary>
    /// Kept so the error path can rebuild the session with the same topics without the caller
    /// passing them again.
    /// </summary>
    private SubscriptionListDto? CurrentSubscription { get; set; }
    
    /// <summary>
    /// Manually sets sessionId to null. This is used to reset the session ID when the event listener encounters an error,
    /// or to force a new session to be created on the next polling iteration.
    /// </summary>
    public void ResetSessionIdOnError()
    {
        // The next loop iteration then throws on the null ID, which triggers a backoff and a fresh
        // ConfigureAcsEventSubscription call.
        sessionId = null;
    }

    /// <summary>
    /// Repeatedly polls the PribeVo event service for events, parses them and publishes them to the component event bus.
    /// </summary>
    /// <param name="subscriptionList">The list of topics to subscribe to from the PribeVo event service.</param>
    /// <param name="ct">Cancellation token to stop the event loop.</param>
    /// <returns>A task that represents the long-running event polling operation.</returns>
    public async Task StartLongPollingEventsAsync(SubscriptionListDto subscriptionList, CancellationToken ct)
    {
        CurrentSubscription = subscriptionList;

        // Sets up the query to receive admin events from PribeVo and gets sessionId
        await ConfigureAcsEventSubscription(CurrentSubscription, ct);

        while (!ct.IsCancellationRequested)
        {
            try
            {
                // This throw is caught by the EventListenerException handler below, so a failed
                // setup leads to backoff and another setup attempt instead of ending the loop.
                if (sessionId == null)
                {
                    logger.LogError("No session ID found for the PribeVo event listener.");
                    throw new EventListenerException("No session ID found for the PribeVo event listener.");
                }

                var response = await eventSubscriptionClient.GetEventsAsync(sessionId, ct);
                // AcsEventService is working again, restore telemetry to server settings
                if (retries > 0) await RestoreTelemetryToServerSettings(ct);
                
                // Only the first event's ID is logged, but the whole batch is parsed and
                // published.
                if (response.Count > 0)
                {
                    logger.LogDebug("Received event with id {eventId} from PribeVo, in session: {sessionId}.", response.First().EventId, sessionId);
                    PublishEvents(ParseEventData(response), ct);
                }
            }
            catch (TaskCanceledException)
            {
                // The loop keeps running; it exits only if the while condition sees that the token
                // was cancelled.
                logger.LogWarning("PribeVo event listener long polling has been stopped.");
            }
            catch (Exception ex) when(ex is System.Text.Json.JsonException or EventListenerException)
            {
                telemetryService.SendException(TelemetryCategory.GeneralComponentError, ex);
                await telemetryService.FlushAsync(ct);
                telemetryService.DisableTelemetry(); // prevents the telemetry service from receiving all logs triggered by retries 
                // Also increments retries, so repeated failures lengthen the wait.
                var waitTimeBeforeNextRequest = GetBackoffTime();
                logger.LogError(ex, "{alarmEventText} Waiting {mm}m {ss}s before next request.",
                    Localization.EventHandlingIsMalfunctioningSomeFeaturesMayNotWorkAsExpected,
                    waitTimeBeforeNextRequest.Minutes, waitTimeBeforeNextRequest.Seconds);
                telemetryService.SendException(TelemetryCategory.GeneralComponentError, ex);

                // A cancellation here throws out of the method, because exceptions raised inside a
                // catch block are not handled by its sibling catch clauses.
                await Task.Delay(waitTimeBeforeNextRequest, ct);

                // Ensure subscription is configured
                await ConfigureAcsEventSubscription(CurrentSubscription, ct);
            }
            catch (Exception ex) // Publishing the event to the event bus failed, so retries wont help here
            {
                // Stopping here. Events have been lost from the client's and camera system's perspective and to restore telemetry we would need to create a new client.
                telemetryService.SendException(TelemetryCategory.GeneralComponentError, ex);
                logger.LogError(ex, "{alarmEventText} PribeVo event listener failed to process a message, event likely lost.", Localization.EventHandlingIsMalfunctioningSomeFeaturesMayNotWorkAsExpected);
                throw;
            }
        }
    }

    /// <summary>
    /// Stores the subscription and asks the service for a session ID, turning a missing ID into an
    /// EventListenerException. Only that exception type is caught: it is logged and sent to
    /// telemetry, and sessionId is left null for the loop to detect. Other exceptions propagate to
    /// the caller.
    /// </summary>
    public async Task ConfigureAcsEventSubscription(SubscriptionListDto? subscriptions, CancellationToken? ct)
    {
        try
        {
            CurrentSubscription = subscriptions;
            // A null token is replaced by CancellationToken.None, so callers without a token can
            // still start a session.
            sessionId = (await eventSubscriptionClient.GetEventSessionAsync(CurrentSubscription, ct ?? CancellationToken.None)).SessionId
                        ?? throw new EventListenerException("No session ID received from PribeVo");
        }
        catch (EventListenerException e)
        {
            logger.LogError(e, "Failed to set up new subscription to PribeVo");
            telemetryService.SendException(TelemetryCategory.GeneralComponentError, e);
            sessionId = null;
        }
    }
    
    /// <summary>
    /// The counter is incremented before the switch, so the first failure maps to case 1. For
    /// example, three failures in a row wait 10s, 30s and then 1m. The sixth and later failures
    /// each wait 30m until a successful poll resets the count.
    /// </summary>
    private TimeSpan GetBackoffTime() => ++retries switch
    {
        1 => TimeSpan.FromSeconds(10),
        2 => TimeSpan.FromSeconds(30),
        3 => TimeSpan.FromMinutes(1),
        4 => TimeSpan.FromMinutes(5),
        5 => TimeSpan.FromMinutes(15),
        _ => TimeSpan.FromMinutes(30)
    };
    
    /// <summary>
    /// Called only after a successful poll that follows at least one failure. It reads the server's
    /// sharing setting instead of assuming telemetry was enabled before the errors.
    /// </summary>
    private async Task RestoreTelemetryToServerSettings(CancellationToken ct)
    {
        logger.LogInformation(Localization.EventListeningIsRestoredAndWorkingAgain);
        // Reset before the settings call, so the next failure starts again at the 10 second wait.
        retries = 0; // Reset retry count
        
        var serverSettings = await telemetryClient.GetServerTelemetrySettings(ct);
        if (serverSettings.MayShareAnonymousData)
        {
            telemetryService.EnableTelemetry();
        }
        else
        {
            telemetryService.DisableTelemetry();
        }
    }

    /// <summary>
    /// Events are routed by exact EventName; any other name is silently dropped. Plugin action
    /// events create the result object, and the other two parsers append to its lists. A
    /// JsonException anywhere discards the whole batch and returns an empty ComponentEvents, so
    /// parse failures never reach the loop's retry handler.
    /// </summary>
    private ComponentEvents ParseEventData(List<EventResponseDto> response)
    {
        try
        {
            var componentEvents = pluginActionEventParser.ParseEvents(response.Where(item => item.EventName == "PluginActionEvent"));
            // Web page feature selections are turned into play-announcement events and published
            // alongside those from plugin actions.
            componentEvents.PlayAnnouncementsEvents.AddRange(webPageFeatureEventParser.ParseEvents(response.Where(item => item.EventName == "WebPageFeatureSelectedEvent")));
            componentEvents.TelemetrySettingsChangedEvent.AddRange(TelemetrySettingsChangedEventParser.ParseEvents(response.Where(item => item.EventName == "TelemetrySettingsChangedEvent")));
            return componentEvents;
        }
        catch (System.Text.Json.JsonException ex)
        {
            logger.LogError(ex, "Failed to parse event data.");
        }

        return new ComponentEvents();
    }

    /// <summary>
    /// Each publish is awaited synchronously, so messages go out one at a time in a fixed category
    /// order. If one publish throws, the remaining events in the batch are not sent, and the loop's
    /// general handler rethrows the exception.
    /// </summary>
    private void PublishEvents(ComponentEvents response, CancellationToken ct)
    {
        response.EnableDisableEvents.ForEach(eve => PublishEnableDisableTargetEvent(eve, ct).ConfigureAwait(false).GetAwaiter().GetResult());
        response.PlayAnnouncementsEvents.ForEach(eve => PublishPlayAnnouncementEvent(eve, ct).ConfigureAwait(false).GetAwaiter().GetResult());
        response.StopAnnouncementsEvents.ForEach(eve => PublishStopAnnouncementEvent(eve, ct).ConfigureAwait(false).GetAwaiter().GetResult());
        response.SetVolumeControllerEvents.ForEach(eve => PublishSetVolumeControllerEvent(eve, ct).ConfigureAwait(false).GetAwaiter().GetResult());
        response.MuteVolumeControllerEvents.ForEach(eve => PublishMuteVolumeControllerEvent(eve, ct).ConfigureAwait(false).GetAwaiter().GetResult());
        response.OffsetVolumeControllerEvents.ForEach(eve => PublishOffsetVolumeControllerEvent(eve, ct).ConfigureAwait(false).GetAwaiter().GetResult());
        response.TelemetrySettingsChangedEvent.ForEach(eve => TelemetrySettingsChangedEvent(eve, ct).ConfigureAwait(false).GetAwaiter().GetResult());
    }

    private async Task PublishEnableDisableTargetEvent(EnableDisableEvent enableDisableEvent, CancellationToken ct) =>
        await bus.Publish(new EnableDisableTargetMessage
        {
            Target = enableDisableEvent.Target,
            State = enableDisableEvent.State
        }, ct);

    private async Task PublishPlayAnnouncementEvent(PlayAnnouncementEvent playAnnouncementEvent, CancellationToken ct) =>
        await bus.Publish(new PlayAnnouncementMessage()
        {
            Announcement = playAnnouncementEvent.AudioFile,
            Target = playAnnouncementEvent.Target,
            Priority = playAnnouncementEvent.Priority,
            Repeat = playAnnouncementEvent.Repeat,
            Origin = playAnnouncementEvent.Origin,
            UserToken = playAnnouncementEvent.UserToken,
            CustomActionId = playAnnouncementEvent.CustomActionId
        }, ct);

    private async Task PublishStopAnnouncementEvent(StopAnnouncementEvent stopAnnouncementEvent, CancellationToken ct) =>
        await bus.Publish(new StopAnnouncementMessage()
        {
            CustomActionId = stopAnnouncementEvent.CustomActionId,
        }, ct);

    private async Task PublishSetVolumeControllerEvent(SetVolumeControllerEvent setVolumeControllerEvent, CancellationToken ct) =>
        await bus.Publish(new SetVolumeControllerMessage()
        {
            VolumeControllerId = setVolumeControllerEvent.VolumeControllerId,
            Volume = setVolumeControllerEvent.Volume,
        }, ct);
    
    private async Task PublishMuteVolumeControllerEvent(MuteVolumeControllerEvent muteVolumeControllerEvent, CancellationToken ct) =>
        await bus.Publish(new MuteVolumeControllerMessage()
        {
            VolumeControllerId = muteVolumeControllerEvent.VolumeControllerId,
            State = muteVolumeControllerEvent.State
        }, ct);
    
    private async Task PublishOffsetVolumeControllerEvent(OffsetVolumeControllerEvent muteVolumeControllerEvent, CancellationToken ct) =>
        await bus.Publish(new OffsetVolumeControllerMessage()
        {
            VolumeControllerId = muteVolumeControllerEvent.VolumeControllerId,
            Offset = muteVolumeControllerEvent.Offset
        }, ct);
    
    /// <summary>
    /// Forwards only the enabled flag. It does not change local telemetry state itself; that is
    /// left to whoever consumes the message.
    /// </summary>
    private async Task TelemetrySettingsChangedEvent(TelemetrySettingsChangedEvent e, CancellationToken ct) =>
        await bus.Publish(new TelemetrySettingsChangedMessage()
        {
            IsEnabled = e.IsEnabled
        }, ct);
}
