/*
 * Runs a background loop that sends telemetry either on a fixed interval or, after a debounce
 * delay, when TriggerTelemetrySending is called. StartAsync launches the loop once, and StopAsync
 * cancels it and waits for it; after a stop the service cannot start again. Each pass gathers
 * events from every registered source and sends them through the telemetry service together with
 * the collected non-fatal errors, then logs the combined result. A failed pass is recorded as a
 * non-fatal error and the loop keeps going, while cancellation ends it after an optional final
 * send controlled by settings.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using CollectorService.Common;
using NatsAdmin.Common;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.Telemetry;

internal class TelemetryScheduleService(
    IOptions<TelemetryAppSettings> telemetryAppSettings, ILogger<TelemetryScheduleService> logger,
    ITelemetryService telemetryService, IEnumerable<ITelemetrySource> telemetrySources) :
    ITelemetryScheduleService
{
    /// <summary>
    /// Cancelled only by StopAsync. Once it is cancelled, StartAsync throws, so the service cannot
    /// be restarted after a stop.
    /// </summary>
    private readonly CancellationTokenSource ctsForSendTelemetryWhenTriggeredOrByIntervalTask = new();
    /// <summary>
    /// Set by TriggerTelemetrySending and cleared after every loop pass. The loop waits on it,
    /// using the configured interval as the timeout.
    /// </summary>
    private readonly ManualResetEventSlim eventForSendingTelemetry = new();
    private readonly FirstCheckGuard singleStartGuard = new();
    private readonly FirstCheckGuard singleStopGuard = new();

    private Task? sendTelemetryWhenTriggeredOrByIntervalTask;

    /// <summary>
    /// Pause after a trigger before sending. Triggers arriving during this pause and the send that
    /// follows are cleared by the reset, so a burst of triggers yields one send.
    /// </summary>
    internal TimeSpan DebounceDelayAfterTriggeredSending { get; set; } = TimeSpan.FromMinutes(1);

    public Task StartAsync(CancellationToken ct)
    {
        if (!singleStartGuard.IsFirst)
        {
            logger.LogError("Can only start the service once.");
            throw new InvalidOperationException("Can only start the service once.");
        }

        if (ctsForSendTelemetryWhenTriggeredOrByIntervalTask.IsCancellationRequested)
        {
            logger.LogError("The service is already stopped. It cannot be (re-)started.");
            throw new InvalidOperationException("The service is already stopped. It cannot be (re-)started.");
        }

        // The ct passed here only decides whether Task.Run starts the loop. The loop itself
        // watches the service's own token, so it runs until StopAsync.
        sendTelemetryWhenTriggeredOrByIntervalTask = Task.Run(
            () => SendTelemetryWhenTriggeredOrByInterval(ctsForSendTelemetryWhenTriggeredOrByIntervalTask.Token), ct);
        return Task.CompletedTask;
    }

    public async Task StopAsync()
    {
        logger.LogDebug("Stopping service...");
        if (!singleStopGuard.IsFirst)
        {
            logger.LogDebug("The service is already stopped.");
            return;
        }

        try
        {
            // Cancelling wakes the loop's Wait or Delay. Awaiting the task then waits for the
            // optional final send to finish.
            await ctsForSendTelemetryWhenTriggeredOrByIntervalTask.CancelAsync();
            await (sendTelemetryWhenTriggeredOrByIntervalTask ?? Task.CompletedTask);
            logger.LogInformation("Service was stopped.");
        }
        catch (OperationCanceledException)
        {
            // ignore 
        }
        catch (Exception e)
        {
            logger.LogError(e, "An error occurred while stopping the telemetry schedule service.");
            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.Telemetry, e);
        }
    }

    public void TriggerTelemetrySending()
    {
        eventForSendingTelemetry.Set();
    }

    private async Task SendTelemetryWhenTriggeredOrByInterval(CancellationToken ct)
    {
        while (true)
        {
            try
            {
#pragma warning disable VSTHRD103
                // Returns true when triggered and false when the interval elapses, and throws
                // OperationCanceledException once the token is cancelled. In both non-throwing
                // cases a send follows.
                bool wasTriggered = eventForSendingTelemetry.Wait(
                    telemetryAppSettings.Value.IntervalBetweenSendingTelemetry, ct);
#pragma warning restore VSTHRD103

                if (wasTriggered)
                {
                    await Task.Delay(DebounceDelayAfterTriggeredSending, ct);
                }

                // Sending passes CancellationToken.None internally, so a stop does not cut short a
                // send already under way. Cancellation is only noticed at the next wait or delay.
                await SendEventAndNonFatalErrorTelemetryAsync();
            }
            catch (OperationCanceledException)
            {
                using (logger.BeginScope("Cancelled."))
                {
                    logger.LogDebug(
                        "Stopping sending telemetry according to schedule or triggering due to cancellation.");
                    // The break leaves the while loop after the finally block runs, which
                    // completes the task StopAsync awaits.
                    await SendTelemetryBeforeClosingAsync();
                    logger.LogDebug("Stopped sending telemetry according to schedule or triggering.");
                    break;
                }
            }
            catch (Exception e)
            {
                // Any other failure is recorded as a non-fatal error and the loop continues with
                // the next wait, so one failed send does not end the schedule.
                logger.LogError(e, "Failed to send telemetry according to schedule or triggering.");
                telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.Telemetry, e);
            }
            finally
            {
                // Clears triggers that arrived during the debounce or the send, so they do not
                // cause an immediate second pass.
                eventForSendingTelemetry.Reset();
            }
        }
    }

    private async Task SendTelemetryBeforeClosingAsync()
    {
        if (telemetryAppSettings.Value.SendTelemetryBeforeClosing)
        {
            using (logger.BeginScope("SendTelemetryBeforeClosing."))
            {
                logger.LogDebug("Sending telemetry before closing.");
                try
                {
                    await SendEventAndNonFatalErrorTelemetryAsync();
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Failed to send telemetry before closing.");
                    telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.Telemetry, e);
                }
            }
        }
    }

    private async Task SendEventAndNonFatalErrorTelemetryAsync()
    {
        logger.LogDebug("Telemetry scheduler is sending telemetry data.");

        var eventsFromSources = new List<TelemetryEvent>();
        foreach (var source in telemetrySources)
        {
            logger.LogDebug("Fetching events from {TelemetrySource}.", source.GetType().Name);
            // Sources are read in turn. If one throws, nothing is sent in this pass and the
            // exception reaches the loop's handler.
            eventsFromSources.AddRange(await source.GetEventsAsync(CancellationToken.None));
        }

        logger.LogDebug("Gathered {NumberOfEvents} telemetry events to send.", eventsFromSources.Count);
        var isEventTelemetrySent = await telemetryService.SendEventTelemetryAsync(
            eventsFromSources, CancellationToken.None);
        var isNonFatalErrorTelemetrySent =
            await telemetryService.SendNonFatalErrorTelemetryAsync(CancellationToken.None);

        // The result is only logged. A false result raises nothing, so the loop treats it like
        // success.
        var sendTelemetrySucceeded = isEventTelemetrySent && isNonFatalErrorTelemetrySent;
        logger.LogDebug(
            "Finished sending scheduled telemetry. Sending telemetry result is {SendTelemetrySucceeded}.",
            sendTelemetrySucceeded);
    }
}
