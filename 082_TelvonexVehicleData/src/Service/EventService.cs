/*
 * Defines the shared base for event services: each subclass supplies an event name, a component
 * name and its own sending of event data. StartEventSubscriptionAsync turns device change events
 * into a single publish request: it reads a device id from each event's JSON, reduces it with
 * GetDeviceIdNumber and posts the collected ids over HTTP. The shared TelemetryData object records
 * any failure except cancellation.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.EventSubscription.Model;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Service {
    public abstract class EventService : IEventService {
        private readonly ITelvonexHttpClientFactory httpClientFactory;
        private readonly ILogger logger;
        public TelemetryData TelemetryData;

        public abstract string EventName { get; }

        public abstract string AcapName { get; }

        public abstract Task SendEventDataAsync(IEnumerable<Event> deviceEvents, CancellationToken ct);

        protected EventService(ITelvonexHttpClientFactory httpClientFactory, ILogger logger, TelemetryData telemetryData) {
            this.httpClientFactory = httpClientFactory;
            this.logger = logger;
            TelemetryData = telemetryData;
        }

        public async Task StartEventSubscriptionAsync(IEnumerable<Event> deviceChangeEvents, CancellationToken ct) {
            PublishEventsRequest publishEventsRequest = new PublishEventsRequest {
                DeviceIds = new List<DeviceIdDto>(),
                DeviceEventType = EventName,
                AcapName = AcapName
            };

            try {

                foreach (var deviceChangeEvent in deviceChangeEvents) {
                    // A malformed JSON payload throws here and lands in the general catch below,
                    // so nothing is posted for the whole batch.
                    var device = JsonConvert.DeserializeObject<DeviceId>(deviceChangeEvent.EventJsonData);

                    // Events that deserialize to null or carry an empty id are skipped. If every
                    // event is skipped, the request is still posted with an empty id list.
                    if (device != null && !string.IsNullOrEmpty(device.Id)) {
                        string idNumber = device.Id.GetDeviceIdNumber('_', 0);
                        publishEventsRequest.DeviceIds.Add(new DeviceIdDto(idNumber));
                    }
                }

                var data = httpClientFactory.GetStringContentData(publishEventsRequest);
                await httpClientFactory.PostAsync(StringConstants.PublishDeviceEventsUrl, data, ct);

            } catch (OperationCanceledException) {
                // do not add the OperationCanceledException to the telemetry data
                throw;
            } catch (Exception ex) {
                // The failure is logged and recorded but not rethrown, so callers cannot tell that
                // the subscription did not start.
                logger.LogError(ex, $"StartEventSubscriptionAsync failed for {EventName}.");
                TelemetryData.AddOrUpdateTelemetryErrors(ex.Message, ex.StackTrace);
            }
        }
    }
}
