/*
 * Opens a server-side event session subscribed to device-changed and license plate events, then
 * reads one long-poll batch per call and forwards the events. GetDeviceEventsSessionIdAsync must
 * succeed first: it stores the session id in the shared Configuration, which
 * GetLongPollingDeviceEventsAsync puts in its query and HttpClientFactory may reset to Guid.Empty.
 * Each batch is split by EventName, and device changes go to SubscribeToLicensePlateEventsAsync
 * before plate events go to SendLicensePlateDataAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lpr.Plugin.Common;
using Lpr.Plugin.Configuration;
using Lpr.Plugin.Connections;
using Lpr.Plugin.LicensePlateEvents;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Lpr.Plugin.DeviceEvents
{
    public class DeviceEventService : IDeviceEventService
    {
        private readonly Microsoft.Extensions.Logging.ILogger logger;
        private readonly Connections.IHttpClientFactory httpClientFactory;
        private readonly ILicensePlateEventService licensePlateEventService;
        private readonly Configuration.Configuration configuration;
        public DeviceEventService(Microsoft.Extensions.Logging.ILogger<DeviceEventService> logger, Connections.IHttpClientFactory httpClientFactory, Configuration.Configuration configuration, ILicensePlateEventService licensePlateEventService)
        {
            this.logger = logger;
            this.httpClientFactory = httpClientFactory;
            this.configuration = configuration;
            this.licensePlateEventService = licensePlateEventService;
        }

        /// <summary>
        /// Requests a session for both event names, written in the query as a bracketed list of
        /// quoted strings. It stores SessionId and returns true only when the body deserializes to
        /// an object. An empty or failed response, or a body of JSON null, gives false and leaves
        /// SessionId unchanged.
        /// </summary>
        public async Task<bool> GetDeviceEventsSessionIdAsync(CancellationToken ct)
        {
            var subscriptions = "?subscriptions=[\"" + StringConstants.DeviceChangedEvent + "\", \"" + StringConstants.LicensePlateEvent + "\"]";
            var result =  await httpClientFactory.GetAsync(StringConstants.DeviceEventsSessionUrl + subscriptions, ct);
            if (!string.IsNullOrEmpty(result))
            {
                var deviceEventsSession = JsonConvert.DeserializeObject<DeviceEventsSession>(result);
                if (deviceEventsSession != null)
                {
                    configuration.SessionId = deviceEventsSession.SessionId;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs one poll: the session id is wrapped in single quotes, and timeoutInMs is the raw
        /// LongPollingTimeOut text. A null response from LongPollingGetAsync (failure, cancellation
        /// or non-2xx) means nothing is processed. Exceptions while parsing or forwarding are
        /// logged and not rethrown, so the call completes normally.
        /// </summary>
        public async Task GetLongPollingDeviceEventsAsync(CancellationToken ct)
        {
            var param =
                $"?sessionId='{configuration.SessionId}'&timeoutInMs={configuration.LongPollingTimeOut}";

            var response = await httpClientFactory.LongPollingGetAsync(StringConstants.DeviceEventsUrl + param, ct);

            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    // A body of JSON null becomes an empty list instead of throwing.
                    var deviceEvents = (JsonConvert.DeserializeObject<IEnumerable<DeviceEvent>>(response) ?? Array.Empty<DeviceEvent>()).ToList();
                    if (deviceEvents.Any())
                    {
                        var devicesChangedEvent = deviceEvents.Where(x => x.EventName.Equals(StringConstants.DeviceChangedEvent)).ToList();
                        var licensePlateEvents = deviceEvents.Where(x => x.EventName.Equals(StringConstants.LicensePlateEvent)).ToList();

                        // Both forwarding calls share one try block, so an exception from the
                        // subscription step skips the plate events of the same batch.
                        if (devicesChangedEvent.Any())
                        {   
                            await licensePlateEventService.SubscribeToLicensePlateEventsAsync(devicesChangedEvent, ct);
                        }

                        if (licensePlateEvents.Any())
                        {
                            await licensePlateEventService.SendLicensePlateDataAsync(licensePlateEvents, ct);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.LogInformation(configuration.ToString());
                    logger.LogError(ex, "GetLongPollingDeviceEventsAsync failed.");
                }
            }
        }
    }
}
