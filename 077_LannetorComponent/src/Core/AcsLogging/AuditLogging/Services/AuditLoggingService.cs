/*
 * Builds audit log messages from a resource key and optional parameters and sends them through the
 * audit client. Like the other log services, it logs the English text, counts the entry in daily
 * telemetry, localizes and truncates the message, and then sends it. The user token decides which
 * DTO is sent: one that carries the token, or one that carries only the message. Any exception,
 * including AuditLogException from the client, is rethrown wrapped in a new AuditLogException.
 */
using Lannetor.Component.Core.AcsLogging.AuditLogging.Clients;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Dto;
using Lannetor.Component.Core.Language.Services;
using Lannetor.Component.Core.Shared.Utils;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using Lannetor.Component.Core.AcsLogging.Shared;

namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Services;

/// <summary>
/// Service for sending audit logs to the PribeVo.
/// </summary>
public class AuditLoggingService(IAuditLoggingClient client, ILanguageService languageService, ITelemetryService telemetryService, ILogger<IAuditLoggingService> logger) : IAuditLoggingService
{
    /// <summary>
    /// The telemetry label (telemetryMessage, or else resourceKey) is passed through
    /// GetStringInEnglishOrDefault, so a resource key is counted by its English text.
    /// </summary>
    public async Task<bool> SendAuditLogAsync(string userToken, string resourceKey, string? telemetryMessage = null, object[]? parameters = null, CancellationToken ct = default)
    {
        try
        {
            // Log message in English
            logger.LogInformation(LocalizationUtils.GetStringInEnglishOrDefault(resourceKey, parameters));

            // Telemetry
            telemetryService.AggregateMessage(new TelemetryMessage(
                type: TelemetryMessageType.AuditLogging, 
                aggregationInterval: TelemetryAggregationInterval.Daily, 
                telemetryAggregations: [
                    new CountAggregation(
                        message: LocalizationUtils.GetStringInEnglishOrDefault(telemetryMessage ?? resourceKey), 
                        count: 1)
                ]));

            // Build message
            string message = LocalizationUtils.GetStringInServerCultureOrDefault(resourceKey, languageService.GetLanguageCode(), parameters);

            // Send log
            BaseAuditLogDto baseAuditLog = new()
            {
                Message = LogTruncation.Truncate(message, logger)
            };
            
            // Send with user token
            if (!string.IsNullOrEmpty(userToken))
            {
                // A non-empty token selects AuditLogTokenDto. baseAuditLog only carries the
                // truncated message into whichever DTO is built.
                AuditLogTokenDto auditLog = new()
                {
                    Message = baseAuditLog.Message,
                    UserToken = userToken
                };
                return await client.SendAuditLogAsync(auditLog, ct);
            }

            // Send without user token
            AuditLogUserDetailsDto auditLogUserDetails = new()
            {
                Message = baseAuditLog.Message
            };
            // A null or empty token falls through to AuditLogUserDetailsDto, which sets only the
            // message.
            return await client.SendAuditLogAsync(auditLogUserDetails, ct);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not send audit log to ACS");
            // Wrapping means callers get one exception type, with the original failure kept as the
            // inner exception.
            throw new AuditLogException("Could not send audit log to ACS", e);
        }
    }
}
