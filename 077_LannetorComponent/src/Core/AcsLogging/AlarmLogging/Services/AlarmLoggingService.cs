/*
 * Builds and sends alarm logs from a resource key and optional format parameters.
 * SendAlarmLogAsync logs the English text, adds one count to a daily telemetry aggregate,
 * localizes the message into the server language, truncates it, and posts it through the alarm
 * client. SendDevicesOfflineAlarmLogAsync chooses a single-device or multi-device resource key
 * from the list size and routes through SendAlarmLogAsync. Any exception inside SendAlarmLogAsync
 * is rethrown as AlarmLogException, while a false result from the client is returned as is.
 */
using Lannetor.Component.Core.AcsLogging.Shared;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Clients;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Dto;
using Lannetor.Component.Core.Language.Services;
using Lannetor.Component.Core.Shared.Utils;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Exceptions;
namespace Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using System;

/// <summary>
/// Service for sending alarm logs to the PribeVo.
/// </summary>
public class AlarmLoggingService(IAlarmLoggingClient client, ILanguageService languageService, ITelemetryService telemetryService, ILogger<IAlarmLoggingService> logger) : IAlarmLoggingService
{
    /// <summary>
    /// The telemetry count is labelled with telemetryMessage, or with resourceKey when it is null.
    /// Unlike the audit and event services, that label is used as is and not looked up through
    /// GetStringInEnglishOrDefault.
    /// </summary>
    public async Task<bool> SendAlarmLogAsync(string resourceKey, string? telemetryMessage = null, object[]? parameters = null, CancellationToken ct = default)
    {
        try
        {
            // Log message in English
            logger.LogInformation(LocalizationUtils.GetStringInEnglishOrDefault(resourceKey, parameters));

            // Telemetry
            telemetryService.AggregateMessage(new TelemetryMessage(
                type: TelemetryMessageType.AlarmLogging, 
                aggregationInterval: TelemetryAggregationInterval.Daily, 
                telemetryAggregations: [
                    new CountAggregation(
                        message: telemetryMessage ?? resourceKey,
                        count: 1)
                ]));

            // Build message
            string message = LocalizationUtils.GetStringInServerCultureOrDefault(resourceKey, languageService.GetLanguageCode(), parameters);

            // Send log
            AlarmLogDto alarmLog = new()
            {
                Message = LogTruncation.Truncate(message, logger)
            };
            // The client's result is passed straight back, so the caller decides what a false
            // result means.
            return await client.SendAlarmLogAsync(alarmLog, ct);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not send alarm");
            // Every failure is wrapped, including cancellation through ct, so callers see
            // AlarmLogException with the original exception as its inner exception.
            throw new AlarmLogException("Could not add alarm to PribeVo Pro", e);
        }
    }

    public async Task SendDevicesOfflineAlarmLogAsync(List<string> updatedDevices, CancellationToken ct)
    {
        // An empty list matches no case, so nothing is sent and no telemetry is counted.
        switch (updatedDevices.Count)
        {
            // Send single device offline alarm
            case 1:
            {
                string deviceName = updatedDevices.First();
                // The single device name is the only format parameter for the LostConnectionToX
                // text.
                bool sent = await SendAlarmLogAsync("LostConnectionToX", "Lost connection to a single device", [ deviceName ], ct);
                // A false result only logs a warning. Exceptions from SendAlarmLogAsync propagate
                // to the caller.
                if (!sent)
                    logger.LogWarning("Could not send device offline alarm for {DeviceName}", deviceName);
                break;
            }
            // Send multiple devices offline alarm
            case > 1:
            {
                // The parameters are the count and a bracketed list. For example, the names Amp1
                // and Amp2 give 2 and "[Amp1, Amp2]".
                bool sent = await SendAlarmLogAsync(
                    resourceKey: "LostConnectionToXDevicesY", 
                    telemetryMessage: "Lost connection to multiple devices", 
                    parameters: [ updatedDevices.Count, "[" + string.Join(", ", updatedDevices) + "]" ], 
                    ct);
                if (!sent)
                    logger.LogWarning("Could not send devices offline alarm for {DeviceCount} devices", updatedDevices.Count);
                break;
            }
        }
    }
}
