/*
 * Sends one alarm log entry to the AlarmLogFacade/AddSystemAlarmEntry endpoint through the shared
 * client, with the DTO as the POST body, and turns the outcome into a bool or an exception. Any
 * exception from the send is logged with the alarm message and rethrown as AlarmLogException. A
 * success status returns true, 400 and 500 are logged and thrown, and any other failing status
 * returns false without logging.
 */
using Lannetor.Component.Clients;
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Dto;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Exceptions;
using Microsoft.Extensions.Logging;
using System.Net;

namespace Lannetor.Component.Core.AcsLogging.AlarmLogging.Clients
{
    public class AlarmLoggingClient : IAlarmLoggingClient
    {
        private readonly IAcsClient _client;
        private readonly ILogger<IAlarmLoggingClient> _logger;
        public AlarmLoggingClient(IAcsClient client, ILogger<IAlarmLoggingClient> logger)
        {
            _client = client;
            _logger = logger;
        }

        public async Task<bool> SendAlarmLogAsync(AlarmLogDto alarmLog, CancellationToken ct)
        {
            HttpResponseMessage response;
            try
            {
                response = await _client.SendRequestAsync(HttpMethod.Post, "AlarmLogFacade/AddSystemAlarmEntry", ct, alarmLog);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Could not add alarm log to PribeVo Pro. Alarm message: {alarmLog}", alarmLog.Message);
                throw new AlarmLogException("Could not add alarm log to PribeVo Pro", ex);
            }

            // Checked first, so every 2xx code, not only 200, counts as success.
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            switch (response.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    _logger.LogError("Could not add alarm log because of invalid parameters\n\tAlarm message: {alarmLog}", alarmLog.Message);
                    throw new AlarmLogException("Could not add alarm log because of invalid parameters");
                case HttpStatusCode.InternalServerError:
                    _logger.LogError("Could not add alarm log because of errors in PribeVo\n\tAlarm message: {alarmLog}", alarmLog.Message);
                    throw new AlarmLogException("Could not add alarm log because of errors in PribeVo Pro");
                // Other failure codes, e.g. 404 or 503, are left to the caller as false.
                default:
                    return false;
            }
        }
    }
}
