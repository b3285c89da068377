/*
 * Turns batches of device events into external data records, and subscribes the plugin to license
 * plate events. Events are parsed and grouped by CarId. For each car with a "lost" event, the
 * device is registered as a data source if needed. The lost event is then sent stamped with the
 * time of the car's latest "update" event. That time comes from the same batch or from a per-car
 * cache filled after each batch, so an update and its lost event can arrive in separate batches.
 */
using Lpr.Plugin.Common;
using Lpr.Plugin.Configuration;
using Lpr.Plugin.Connections;
using Lpr.Plugin.DeviceEvents;
using Lpr.Plugin.ExternalData;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lpr.Plugin.LicensePlateEvents
{
    public class LicensePlateEventService : ILicensePlateEventService
    {
        private readonly IExternalDataService externalDataService;
        private readonly IHttpClientFactory httpClientFactory;
        private readonly Configuration.Configuration configuration;
        private readonly ILogger logger;
        /// <summary>
        /// Maps CarId to the newest update time seen in earlier batches. An entry is consumed by a
        /// matching lost event or dropped after thirty minutes.
        /// </summary>
        private readonly Dictionary<string, DateTime> previousUpdateEvents = new Dictionary<string, DateTime>();
        
        public LicensePlateEventService(IExternalDataService externalDataService, Configuration.Configuration configuration, ILogger<LicensePlateEventService> logger, IHttpClientFactory httpClientFactory)
        {
            this.externalDataService = externalDataService;
            this.configuration = configuration;
            this.logger = logger;
            this.httpClientFactory = httpClientFactory;
        }

        public async Task SendLicensePlateDataAsync(IEnumerable<DeviceEvent> deviceEvents, CancellationToken ct)
        {
            List<LicensePlateData> licensePlates = new List<LicensePlateData>();

            foreach (var deviceEvent in deviceEvents)
            {
                licensePlates.Add(JsonConvert.DeserializeObject<LicensePlateData>(deviceEvent.EventJsonData));
            }

            // A null CarId also forms a group. Each group keeps its events as a List so
            // CachePreviousEvents can read them back.
            var groupedLicensePlates = licensePlates.GroupBy(x => x.CarId, (key, events) => new { CarId = key, Events = events.ToList() })
                .ToList();

            foreach (var carEvents in groupedLicensePlates)
            {
                // State is compared case-insensitively, and only the first lost event of a car is
                // sent per batch.
                var licensePlateLostEvent = carEvents.Events.FirstOrDefault(e => !string.IsNullOrEmpty(e.State) && e.State.ToLower(CultureInfo.InvariantCulture) == "lost");
                if (licensePlateLostEvent != null)
                {
                    // Adds a data source only when no cached source has this DeviceId as key.
                    // After a successful add, the cached list is refreshed so later events skip
                    // this step.
                    if (configuration.ExternalDataSources == null || !configuration.ExternalDataSources.ExternalDataSourceList.Any(d => d.Key.Equals(licensePlateLostEvent.DeviceId)))
                    {
                        if (await externalDataService.AddExternalDataSourceAsync(licensePlateLostEvent.DeviceId, ct))
                        {
                            await externalDataService.GetAndCacheExternalDataSourceListAsync(ct);
                        }
                    }                    

                    // The newest update in this batch wins; for example, updates at 10:01 and
                    // 10:03 give 10:03.
                    var licensePlateUpdateEvent = carEvents.Events.OrderByDescending(x => x.OccurenceTime).FirstOrDefault(x => !string.IsNullOrEmpty(x.State) && x.State.ToLower(CultureInfo.InvariantCulture) == "update");
                    // Falls back to the cache only when the batch has no update for this car. That
                    // lookup also removes the entry, so a cached time is used once.
                    var previousLicensePlateUpdateEventOccurenceTime = licensePlateUpdateEvent?.OccurenceTime ?? GetLastCachedUpdateEventOccurenceTimeAndRemoveItFromCache(carEvents.CarId);

                    licensePlateLostEvent.OccurenceTime = previousLicensePlateUpdateEventOccurenceTime ?? licensePlateLostEvent.OccurenceTime;

                    logger.LogInformation("Sending: " + licensePlateLostEvent.LicensePlateText);
                    await externalDataService.AddExternalDataAsync(licensePlateLostEvent, ct);
                }
            }

            // Runs after sending, so the cache lookups above see only update times from earlier
            // batches.
            CachePreviousEvents(groupedLicensePlates);
        }

        /// <summary>
        /// Posts a subscription even when no device ids were collected, as when the plugin passes
        /// an empty list. Any exception from parsing or posting is logged and returned as false.
        /// </summary>
        public async Task<bool> SubscribeToLicensePlateEventsAsync(IEnumerable<DeviceEvent> deviceChangeEvents, CancellationToken ct)
        {
            SubscribeToLicensePlateEventsRequest subscribeToLicensePlateEventsRequest = new SubscribeToLicensePlateEventsRequest()
            {
                DeviceIds = new List<string>(),
            };            

            try
            {
                foreach (var deviceChangeEvent in deviceChangeEvents)
                {
                    var newDevice = JsonConvert.DeserializeObject<Device>(deviceChangeEvent.EventJsonData);
                    if (newDevice != null && !string.IsNullOrEmpty(newDevice.Id))
                    {
                        var id = externalDataService.GetDeviceIdNumber(newDevice.Id, '_', 0);
                        subscribeToLicensePlateEventsRequest.DeviceIds.Add(id);
                    }
                }

                var content = httpClientFactory.GetStringContentData(subscribeToLicensePlateEventsRequest);
                await httpClientFactory.PostAsync(StringConstants.LicensePlateSubscriptionUrl, content, ct);
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "SubscribeToLicensePlateEventsAsync failed.");
                return false;
            }
        }        

        /// <summary>
        /// Takes the groups as object because their type is anonymous, and reads each group's
        /// Events through dynamic. Keeps the newest update time per car, then prunes old entries.
        /// </summary>
        private void CachePreviousEvents(IEnumerable<object> groupList)
        {
            foreach (var group in groupList)
            {
                var eventslist = ((dynamic)group).Events as List<LicensePlateData>;
                if (eventslist != null)
                {
                    var updateEvent = eventslist
                        .OrderByDescending(x => x.OccurenceTime)
                        .FirstOrDefault(x => !string.IsNullOrEmpty(x.State) && x.State == "update");

                    if (updateEvent != null)
                    {
                        // if event is present - change
                        var existingEvent = previousUpdateEvents.FirstOrDefault(x => x.Key == updateEvent.CarId);
                        // A default KeyValuePair means no entry exists for this CarId. An existing
                        // entry is replaced only by a later time; a cached 10:05 stays when the
                        // batch's update is 10:02.
                        if (!existingEvent.Equals(new KeyValuePair<string, DateTime>()) && updateEvent.OccurenceTime > existingEvent.Value)
                        {
                            previousUpdateEvents[updateEvent.CarId] = updateEvent.OccurenceTime;
                        }
                        // add if event is not present
                        else if (existingEvent.Equals(new KeyValuePair<string, DateTime>()))
                        {
                            previousUpdateEvents.Add(updateEvent.CarId, updateEvent.OccurenceTime);
                        }
                    }
                }
            }

            CleanUpCachedEventsOlderThanThirtyMinutes();
        }

        /// <summary>
        /// Returns the cached update time for the car and removes it, or returns null when the car
        /// has no entry.
        /// </summary>
        private DateTime? GetLastCachedUpdateEventOccurenceTimeAndRemoveItFromCache(string carId)
        {
            var lastEvent = previousUpdateEvents.FirstOrDefault(x => x.Key == carId);
            if (lastEvent.Equals(new KeyValuePair<string, DateTime>()))
            {
                return null;
            }

            var existing = lastEvent.Value;
            previousUpdateEvents.Remove(lastEvent.Key);

            return existing;
        }

        /// <summary>
        /// Drops entries older than thirty minutes before DateTime.UtcNow. Keys are copied to a
        /// list first because a Dictionary cannot be changed while it is enumerated.
        /// </summary>
        private void CleanUpCachedEventsOlderThanThirtyMinutes()
        {
            foreach (var key in previousUpdateEvents.Where(x => x.Value < DateTime.UtcNow.Subtract(new TimeSpan(0, 0, 30, 0))).Select(x => x.Key).ToList())
            {
                previousUpdateEvents.Remove(key);
            }
        }
    }
}
