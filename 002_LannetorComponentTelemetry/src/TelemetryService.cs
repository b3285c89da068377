/*
 * Wraps one telemetry instance built by Initialize and checks its enabled state before every send.
 * Events and exceptions get the server ids added to their dimensions, and aggregated messages go
 * to the aggregation service. FlushAggregations takes the due entries out, sends each as a Metric
 * event, then flushes the instance. Until Initialize runs, the instance is null, telemetry counts
 * as disabled and sends are skipped. Failures while sending, aggregating and flushing are caught
 * and logged rather than thrown.
 */
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Dto;
using Lannetor.Component.Telemetry.Exceptions;
using Telvonex.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Telemetry;

public class TelemetryService(
    ILogger<TelemetryService> logger,
    ITelemetryAggregationService aggregationService
) : ITelemetryService
{
    /// <summary>
    /// Null before Initialize; each Initialize call replaces it.
    /// </summary>
    private TelemetryInstance? TelemetryInstance { get; set; }

    public string AcsServerId { get; set; }
    public string AamSiteId { get; set; }

    public bool IsTelemetryEnabled()
    {
        // Null counts as disabled, which the flush methods rely on before they use the instance
        // with the null-forgiving operator.
        return TelemetryInstance?.IsEnabled ?? false;
    }

    public void EnableTelemetry()
    {
        logger.LogDebug("Enabled telemetry");
        TelemetryInstance?.Enable();
    }

    public void DisableTelemetry()
    {
        logger.LogDebug("Disabled telemetry");
        TelemetryInstance?.Disable();
    }

    public void AggregateMessage(ITelemetryMessage telemetryMessage)
    {
        try
        {
            // Messages that arrive while telemetry is disabled are dropped, not held for later.
            if (IsTelemetryEnabled())
            {
                aggregationService.Add(telemetryMessage);
            }
        }
        catch (Exception e)
        {
            logger.LogError("Could not aggregated telemetry messages");
        }
    }

    public void SendTelemetry(
        TelemetryCategory category,
        string label,
        IDictionary<string, string>? customDimensions)
    {
        try
        {
            if (IsTelemetryEnabled())
            {
                logger.LogDebug("Sending telemetry event with category: {category}, label: {label}", category.ToString(), label);

                // The caller's dictionary is reused, so the server id keys are added to it; if it
                // already holds either key, Add throws and the event is not sent.
                customDimensions ??= new Dictionary<string, string>();
                AddServerIds(customDimensions);

                TelemetryInstance?.Event(category.ToString(), label, customDimensions);
            }
            else
            {
                logger.LogDebug("Did not send telemetry because telemetry is disabled.");
            }
        }
        catch (Exception e)
        {
            logger.LogError("Could not send telemetry");
        }
    }

    public void SendException(
        TelemetryCategory category,
        Exception exception,
        IDictionary<string, string>? customDimensions = null)
    {
        logger.LogDebug("Sending telemetry event");
        try
        {
            if (IsTelemetryEnabled())
            {
                customDimensions ??= new Dictionary<string, string>();
                AddServerIds(customDimensions);

                TelemetryInstance?.Exception(category.ToString(), exception, !exception.IsNotFatal(),
                    customDimensions);
            }
        }
        catch (Exception e)
        {
            logger.LogError("Could not send exception [{LoggingException}] telemetry. Reason: {Exception}", exception,
                e);
        }
    }

    public async Task FlushAsync(CancellationToken ct)
    {
        logger.LogDebug("Flushing telemetry events: {enabled}", IsTelemetryEnabled() ? "Enabled" : "Disabled");
        try
        {
            if (IsTelemetryEnabled())
            {
                await TelemetryInstance!.FlushAsync(ct);
            }
        }
        catch (Exception e)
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
                // Entries are removed before sending, so if a later step throws they are not put
                // back.
                var itemsToFlush = aggregationService.GetAndRemoveMetrics(telemetryToFlush);

                foreach (var telemetryAggregationItem in itemsToFlush)
                {
                    // The message-type name becomes the event label and each aggregation label
                    // becomes a dimension, for example CacheHit with hits=3.
                    SendTelemetry(TelemetryCategory.Metric, telemetryAggregationItem.Key.Item2,
                        aggregationService.CreateCustomDimensions(telemetryAggregationItem));
                }
                await TelemetryInstance!.FlushAsync(CancellationToken.None);
            }
        }
        catch (Exception e)
        {
            logger.LogError("Could not flush aggregated telemetry");
        }
    }

    public void Initialize(ServerTelemetrySettingsDto telemetrySettings, string componentId, string instrumentationKey,
        string productVersion, CancellationToken ct, string acsServerId)
    {
        var context = new TelemetryContext
        {
            UserAgent = componentId,
            UserId = telemetrySettings.UserId,
            InstrumentationKey = instrumentationKey,
            ProductVersion = productVersion
        };
        // The settings' session id is stored as a custom property alongside the context's own
        // SessionId, which is a new GUID for each context.
        context.CustomProperties.Add("AcsServerSessionId", telemetrySettings.SessionId);
        
        // A new instance replaces any earlier one, and its enabled state is then set from
        // MayShareAnonymousData.
        TelemetryInstance = new(context);

        if (telemetrySettings.MayShareAnonymousData)
        {
            EnableTelemetry();
        
        }
        else
        {
            DisableTelemetry();
        }
    }

    private void AddServerIds(IDictionary<string, string> customDimensions)
    {
        customDimensions.Add("AcsServerId", AcsServerId);
        customDimensions.Add("AamSiteId", AamSiteId);
    }
}
