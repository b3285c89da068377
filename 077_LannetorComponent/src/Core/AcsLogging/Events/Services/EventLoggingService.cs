/*
 * Builds event logs from a resource key and optional parameters and sends them through the event
 * client. SendEventLogAsync logs the English text, adds a daily telemetry count whose label is
 * translated to English, localizes the message into the server language, truncates it, and posts
 * it. SendDevicesOnlineEventLogAsync picks a single-device or multi-device resource key by list
 * size and calls SendEventLogAsync. Any exception raised in SendEventLogAsync is rethrown as
 * EventLogException with the original kept inside.
 */
using Lannetor.Component.Core.AcsLogging.Events.Clients;
using Lannetor.Component.Core.Language.Services;
using Lannetor.Component.Core.Shared.Utils;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using Lannetor.Component.Core.AcsLogging.Events.Dtos;
using Lannetor.Component.Core.AcsLogging.Events.Exceptions;
using Lannetor.Component.Core.AcsLogging.Shared;
namespace Lannetor.Component.Core.AcsLogging.Events.Services;

/// <summary>
/// Service for sending event logs to the PribeVo.
/// </summary>
public class EventLoggingService(
    IEventLoggingClient client,
    ILanguageService languageService,
    ITelemetryService telemetryService,
    ILogger<IEventLoggingService> logger) : IEventLoggingService
{
    /// <summary>
    /// Returns the client's bool. A false result is not raised as an error here.
    /// </summary>
    public async Task<bool> SendEventLogAsync(string resourceKey, string? telemetryMessage = null, object[]? parameters = default, CancellationToken ct = default)
    {
        try
        {
            // Log message in English
            logger.LogInformation(LocalizationUtils.GetStringInEnglishOrDefault(resourceKey, parameters));

            // Telemetry
            telemetryService.AggregateMessage(new TelemetryMessage(
                type: TelemetryMessageType.EventLogging, 
                aggregationInterval: TelemetryAggregationInterval.Daily, 
                telemetryAggregations: [
                    new CountAggregation(
                        message: LocalizationUtils.GetStringInEnglishOrDefault(telemetryMessage ?? resourceKey), 
                        count: 1)
                ]));

            // Build message
            string message = LocalizationUtils.GetStringInServerCultureOrDefault(resourceKey, languageService.GetLanguageCode(), parameters);

            // Send event 
            EventLogDto eventLog = new()
            {
                Message = LogTruncation.Truncate(message, logger)
            };
            // Exceptions from the client, including EventLogException, are caught below and
            // wrapped again.
            return await client.SendEventLogAsync(eventLog, ct);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not add event");
            throw new EventLogException("Could not add event to PribeVo Pro", e);
        }
    }

    /// <summary>
    /// An empty list matches no case, so nothing is sent.
    /// </summary>
    public async Task SendDevicesOnlineEventLogAsync(List<string> updatedDevices, CancellationToken ct)
    {
        switch (updatedDevices.Count)
        {
            // Send single device online event
            case 1:
            {
                string deviceName = updatedDevices.First();
                // The bool result is ignored here, unlike the alarm service, which logs a warning
                // on false.
                await SendEventLogAsync("EstablishedConnectionToX", "Established connection to a single device", [ deviceName ], ct);
                break;
            }
            // Send multiple devices online event
            case > 1:
            {
                string updatedDevicesNames = string.Join(", ", updatedDevices);
                // The multi-device text gets one parameter, the comma-joined names without a count
                // or brackets. For example, the names Amp1 and Amp2 give "Amp1, Amp2".
                await SendEventLogAsync("ConnectedToTheFollowingDevicesX", "Established connection to multiple devices", [ updatedDevicesNames ], ct);
                break;
            }
        }
    }
}
