/*
 * Gates all telemetry on a single instance that exists only after ConfigureTelemetrySettings has
 * run; until then IsTelemetryEnabled is false, and aggregating, sending and flushing do nothing.
 * Configuration fetches the server settings, builds the context, and enables or disables the
 * instance from the server's sharing consent. Messages are merged by the aggregation service and
 * later drained by FlushAggregations, which the timer service calls per interval. Send and flush
 * methods log and swallow their own exceptions, while ConfigureTelemetrySettings lets the client's
 * TelemetryException propagate.
 */
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Clients;
using Microsoft.Extensions.Logging;
using Telvonex.Telemetry;

namespace Lannetor.Component.Telemetry;

public class TelemetryService : ITelemetryService
{
    ILogger<TelemetryService> logger;
    private readonly ITelemetryAggregationService telemetryAggregationService;
    private readonly ITelemetryClient telemetryClient;
    /// <summary>
    /// Null until ConfigureTelemetrySettings runs, and replaced with a new instance on each call.
    /// </summary>
    private ITelemetryInstance telemetryInstance;

    public TelemetryService(ILogger<TelemetryService> logger, ITelemetryAggregationService telemetryAggregationService, ITelemetryClient telemetryClient)
    {
        this.logger = logger;
        this.telemetryAggregationService = telemetryAggregationService;
        this.telemetryClient = telemetryClient;
    }

    public bool IsTelemetryEnabled()
    {
        return telemetryInstance?.IsEnabled ?? false;
    }

    public async Task ConfigureTelemetrySettings(CancellationToken cancellationToken = default)
    {
        var serverTelemetrySettingsDto = await telemetryClient.GetServerTelemetrySettings(cancellationToken);
        TelemetryContext telemetryContext = new()
        {
            UserId = serverTelemetrySettingsDto.UserId
        };
        // The server session id is stored on the context as the ServerSessionId custom property.
        telemetryContext.CustomProperties.Add("ServerSessionId", serverTelemetrySettingsDto.SessionId);
        telemetryInstance = new TelemetryInstance(telemetryContext);

        if (serverTelemetrySettingsDto.MayShareAnonymousData)
        {
            EnableTelemetry();
        }
        else
        {
            DisableTelemetry();
        }
    }

    public void EnableTelemetry()
    {
        logger.LogDebug("Enabled telemetry");
        telemetryInstance?.Enable(false);
    }

    public void DisableTelemetry()
    {
        logger.LogDebug("Disabled telemetry");
        telemetryInstance?.Disable(false);
    }

    public void AggregateMessage(ITelemetryMessage telemetryMessage)
    {
        try
        {
            // While telemetry is disabled, aggregations are dropped rather than queued.
            if (IsTelemetryEnabled())
            {
                telemetryAggregationService.Add(telemetryMessage);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("Could not aggregated telemetry messages");
        }
    }

    public void SendTelemetry(TelemetryCategory category, string label, IDictionary<string, string> customDimensions = null)
    {
        try
        {
            if (IsTelemetryEnabled())
            {
                logger.LogDebug("Sending telemetry event with category: {category}, label: {label}", category.ToString(), label);
                telemetryInstance?.Event(category.ToString(), label, customDimensions);
            }
            else
            {
                logger.LogDebug("Did not send telemetry because telemetry is disabled.");
            }
        }
        catch (Exception ex)
        {
            logger.LogError("Could not send telemetry");
        }
    }

    public void SendException(TelemetryCategory category, Exception exception, IDictionary<string, string> customDimensions = null)
    {
        logger.LogDebug("Sending telemetry event");
        try
        {
            if (IsTelemetryEnabled())
            {
                // The fatal flag is the negation of the exception's IsNotFatal extension.
                telemetryInstance?.Exception(category.ToString(), exception, !exception.IsNotFatal(), customDimensions);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("Could not send exception [{LoggingException}] telemetry. Reason: {Exception}",
                            exception, ex);
        }
    }

    public async Task FlushAsync(CancellationToken ct)
    {
        logger.LogDebug("Flushing telemetry events: " + (IsTelemetryEnabled() ? "Enabled" : "Disabled"));
        try
        {
            if (IsTelemetryEnabled())
            {
                await telemetryInstance.FlushAsync(ct);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("Could not send flush telemetry");
        }
    }

    public async Task FlushAggregations(List<TelemetryAggregationInterval> telemetryToFlush)
    {
        try
        {
            if (IsTelemetryEnabled())
            {
                // Only entries of the requested intervals are removed, so other intervals keep
                // accumulating. When telemetry is disabled, nothing is removed.
                var aggregatedMetrics = telemetryAggregationService.GetAndRemoveMetrics(telemetryToFlush);

                foreach (var telemetryAggregationItem in aggregatedMetrics)
                {
                    // Sends one Metric event per key. The label is the message type name, and the
                    // dimensions map each aggregation label to its value; for example, Clicks=5
                    // gives {"Clicks": "5"}.
                    SendTelemetry(TelemetryCategory.Metric, telemetryAggregationItem.Key.Item2,
                                  telemetryAggregationService.CreateCustomDimensions(telemetryAggregationItem));
                }

                // Uses CancellationToken.None, so this flush cannot be cancelled, including the
                // final flush the timer runs after cancellation.
                await telemetryInstance.FlushAsync(CancellationToken.None);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("Could not flush aggregated telemetry");
        }
    }
}
