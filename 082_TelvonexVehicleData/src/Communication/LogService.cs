/*
 * Sends event and audit log entries to the remote logging endpoints. Each entry carries the
 * component id, a UTC timestamp and the message. The client factory turns the model into request
 * content and posts it to a fixed URL. Failures are written to the local logger and never
 * rethrown, so logging cannot break the caller.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication.Model;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.Communication
{
    public class LogService : ILogService
    {
        private readonly ITelvonexHttpClientFactory telvonexHttpClientFactory;
        private readonly ILogger logger;

        public LogService(ITelvonexHttpClientFactory telvonexHttpClientFactory, ILogger<LogService> logger)
        {
            this.telvonexHttpClientFactory = telvonexHttpClientFactory;
            this.logger = logger;
        }

        public async Task AddEventLogAsync(string message, CancellationToken ct)
        {
            // Any exception is caught, including one raised by cancellation through ct, so callers
            // never see a failure from event logging.
            try
            {
                // The timestamp uses UTC and the invariant culture, so its text does not depend on
                // the machine's time zone or locale.
                var eventModel = new EventLogModel()
                {
                    ComponentId = StringConstants.ComponentId,
                    OccurrenceTime =
                        DateTimeOffset.UtcNow.ToString(StringConstants.AcsLogDateFormat,
                            CultureInfo.InvariantCulture),
                    Message = message
                };

                // The response is not inspected; a request that completes counts as success.
                var requestContent = this.telvonexHttpClientFactory.GetStringContentData(eventModel);
                await this.telvonexHttpClientFactory.PostAsync(StringConstants.AddEventLogEntryUrl, requestContent, ct);
            }
            catch (Exception exception)
            {
                this.logger.LogError(exception, "AddEventLogAsync failed to add event log");
            }
        }

        public async Task AddAuditLogAsync(string message, string userToken, CancellationToken ct)
        {
            try
            {
                // Without a token no request is made, but the message is still kept in the local
                // warning.
                if (string.IsNullOrEmpty(userToken))
                {
                    this.logger.LogWarning("UserToken is missing can't send audit log with message: " + message);
                    return;
                }

                // This is the event log payload plus the caller's token.
                var auditLogModel = new AuditLogModel()
                {
                    ComponentId = StringConstants.ComponentId,
                    OccurrenceTime =
                        DateTimeOffset.UtcNow.ToString(StringConstants.AcsLogDateFormat,
                            CultureInfo.InvariantCulture),
                    Message = message,
                    UserToken = userToken
                };

                // The content is disposed when the method returns, after the post has completed.
                using var requestContent = this.telvonexHttpClientFactory.GetStringContentData(auditLogModel);
                await this.telvonexHttpClientFactory.PostAsync(StringConstants.AddAuditLogEntryUrl, requestContent, ct);
            }
            catch (Exception exception)
            {
                // Errors are swallowed here just as in AddEventLogAsync.
                this.logger.LogError(exception, "AddAuditLogAsync failed to add audit log");
            }
        }
    }
}
