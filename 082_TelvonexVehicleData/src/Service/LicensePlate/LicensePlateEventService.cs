/*
 * Turns a batch of device license plate events into external data records. Each event's JSON is
 * deserialized, checked by the validation service and grouped by car. For a car with a lost event,
 * the device is first registered as an external data source if the configuration lacks it. The
 * lost event's time is replaced by the car's latest update time, taken from this batch or else
 * from a per-car cache of earlier batches, and its image is saved before one record is sent. Each
 * batch then passes the validated events to the latest events service and refreshes and prunes
 * that cache.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.EventSubscription.Model;
using System.Linq;
using Telvonex.Vehicle.Data.Service.LicensePlate.Model;
using Newtonsoft.Json;
using System.Threading;
using Telvonex.Vehicle.Data.Service.Model;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Common.DataValidation;
using Telvonex.Vehicle.Data.ExternalData.Model;
using System.Globalization;
using Telvonex.Vehicle.Data.Telemetry.Model;

namespace Telvonex.Vehicle.Data.Service.LicensePlate
{
    public class LicensePlateEventService : EventService, ILicensePlateEventService
    {   
        private readonly ILatestEventsService latestEventsService;
        private readonly IExternalDataService externalDataService;
        private readonly ILicensePlateImageService licensePlateImageService;
        private readonly Configuration configuration;
        private readonly IDataValidationService dataValidationService;

        /// <summary>
        /// Maps a car ID to the occurrence time of an update event from an earlier batch. An entry
        /// is read and removed when that car's lost event arrives with no update in its own batch.
        /// CachePreviousEvents fills the cache, and entries older than 30 minutes are pruned. The
        /// state lasts as long as this service instance.
        /// </summary>
        private readonly Dictionary<string, DateTime> previousUpdateEvents = new Dictionary<string, DateTime>();

        public LicensePlateEventService(ILatestEventsService latestEventsService, IExternalDataService externalDataService, ILicensePlateImageService licensePlateImageService,
            Configuration configuration,
            ILogger<LicensePlateEventService> logger, ITelvonexHttpClientFactory httpClientFactory, TelemetryData telemetryData, IDataValidationService dataValidationService)
            : base(httpClientFactory, logger, telemetryData)
        {
            this.latestEventsService = latestEventsService;
            this.externalDataService = externalDataService;
            this.licensePlateImageService = licensePlateImageService;
            this.configuration = configuration;
            this.dataValidationService = dataValidationService;
        }

        public override string EventName => StringConstants.LicensePlateEvent;
        public override string AcapName => StringConstants.LicensePlateAcapName;

        public override async Task SendEventDataAsync(IEnumerable<Event> deviceEvents, CancellationToken ct)
        {
            IEnumerable<LicensePlateData> events = new List<LicensePlateData>();

            foreach (Event deviceEvent in deviceEvents)
            {
                LicensePlateData licensePlateData = JsonConvert.DeserializeObject<LicensePlateData>(deviceEvent.EventJsonData);
                events = events.Concat([licensePlateData]);
            }

            List<LicensePlateData> filteredEvents = new List<LicensePlateData>();
            foreach (LicensePlateData e in events)
            {
                // Events the validation service rejects are dropped here and reach neither the
                // external data service nor the latest events service.
                if (dataValidationService.TryValidateData(e))
                {
                   filteredEvents.Add(e);
                }
            }
            IEnumerable<LicensePlateData> validatedEvents = filteredEvents;

            // Each group's events are materialized as a List, which CachePreviousEvents later
            // reads back through dynamic with an `as List<LicensePlateData>` cast.
            var carEvents =
            validatedEvents.GroupBy(x => x.CarId, (key, events) => new { CarId = key, Events = events.ToList() }).ToList();

            foreach (var carEvent in carEvents)
            {
                //Check if it is a Lost string, which should be added to external date
                LicensePlateData lostEvent = carEvent.Events.FirstOrDefault(e => e.State?.ToLower(CultureInfo.InvariantCulture) == "lost");
                // Only the first lost event of each car, with state compared case-insensitively,
                // is forwarded; further lost events for that car in the same batch send nothing.
                if (lostEvent != null)
                {
                    //Check if deviceId should be in external data source
                    if (ShouldAddExternalDataSource(lostEvent.DeviceId))
                    {
                        bool isNewDataSource = await externalDataService.AddExternalDataSourceAsync(lostEvent.DeviceId, ct);
                        if (isNewDataSource)
                        {
                            await externalDataService.GetAndCacheExternalDataSourceListAsync(ct);
                        }
                    }

                    // Example: car A has update events at 10:00 and 10:05 and a lost event at
                    // 10:20, so the record is sent with 10:05. With no update in the batch, a
                    // cached time from an earlier batch is used and removed, so it serves only one
                    // lost event. With neither, the lost event keeps its own time.
                    LicensePlateData latestUpdate = carEvent.Events.OrderByDescending(x => x.OccurrenceTime).FirstOrDefault(x => x.State?.ToLower(CultureInfo.InvariantCulture) == "update");
                    DateTime? lastUpdateEventOccurrenceTime = latestUpdate?.OccurrenceTime ?? GetLastCachedUpdateEventOccurrenceTimeAndRemoveItFromCache(carEvent.CarId);
                    lostEvent.OccurrenceTime = lastUpdateEventOccurrenceTime ?? lostEvent.OccurrenceTime;
                    //Save image and get URL (if applicable and if enabled) to external data service
                    Uri imageApiUrl = await licensePlateImageService.TrySaveLicensePlateImageAsync(lostEvent.LicensePlateImage, lostEvent.OccurrenceTime, ct);                   
                    // The image was saved under the adjusted occurrence time; a null imageApiUrl
                    // leaves the request without an image field.
                    AddExternalDataRequest addExternalDataRequest = GetAddExternalDataRequest(lostEvent, imageApiUrl);
                    await externalDataService.AddExternalDataAsync(addExternalDataRequest, ct);
                    // Counts sent records, one per car with a lost event.
                    TelemetryData.NumberOfLicensePlateEvents++;
                }
            }
            // Receives every validated event of the batch, lost or not, after all groups are
            // handled.
            latestEventsService.UpdateLatestEvents(validatedEvents.ToList());
            // Records each car's newest update from this batch for lost events in later batches.
            CachePreviousEvents(carEvents);
        }

        /// <summary>
        /// For each group with a state of exactly "update" (case-sensitive, unlike the lookups
        /// above), takes the newest such event's time. A car absent from the cache gets a new
        /// entry, while an entry already present keeps its stored time. Pruning runs after every
        /// call.
        /// </summary>
        private void CachePreviousEvents(IEnumerable<dynamic> groupList)
        {
            foreach (dynamic group in groupList)
            {
                LicensePlateData updateEvent = (group.Events as List<LicensePlateData>)?.OrderByDescending(x => x.OccurrenceTime).FirstOrDefault(x => !string.IsNullOrEmpty(x.State) && x.State == "update");
                if (updateEvent != null)
                {
                    KeyValuePair<string, DateTime> cachedUpdateEvent = previousUpdateEvents.FirstOrDefault(x => x.Key == updateEvent.CarId);
                    // FirstOrDefault yields the default pair (null key, DateTime.MinValue) when
                    // the car is not cached, which is what these comparisons test for.
                    if (!cachedUpdateEvent.Equals(default(KeyValuePair<string, DateTime>)) && updateEvent.OccurrenceTime < cachedUpdateEvent.Value)
                    {
                        previousUpdateEvents[updateEvent.CarId] = cachedUpdateEvent.Value;
                    }
                    else if (cachedUpdateEvent.Equals(default(KeyValuePair<string, DateTime>)))
                    {
                        previousUpdateEvents.Add(updateEvent.CarId, updateEvent.OccurrenceTime);
                    }
                }
            }
            CleanUpCachedEventsOlderThanThirtyMinutes();
        }

        /// <summary>
        /// Returns the cached update time for a car and removes its entry, or returns null when the
        /// car has none.
        /// </summary>
        private DateTime? GetLastCachedUpdateEventOccurrenceTimeAndRemoveItFromCache(string carId)
        {
            KeyValuePair<string, DateTime> previousUpdateEvent = previousUpdateEvents.FirstOrDefault(x => x.Key == carId);
            if (previousUpdateEvent.Equals(default(KeyValuePair<string, DateTime>)))
            {
                return null;
            }
            DateTime occurrenceTime = previousUpdateEvent.Value;
            previousUpdateEvents.Remove(previousUpdateEvent.Key);
            return occurrenceTime;
        }

        private void CleanUpCachedEventsOlderThanThirtyMinutes()
        {
            // Example: at 12:00 UTC an entry stamped 11:29 is removed and one stamped 11:31 stays;
            // stored times are compared as they are against DateTime.UtcNow.
            List<string> keys = previousUpdateEvents.Where(x => x.Value < DateTime.UtcNow.Subtract(new TimeSpan(0, 30, 0))).Select(x => x.Key).ToList();
            foreach (string key in keys)
            {
                previousUpdateEvents.Remove(key);
            }
        }

        private static AddExternalDataRequest GetAddExternalDataRequest(LicensePlateData licensePlateEvent, Uri imageApiUrl)
        {
            string description = licensePlateEvent.Description;
            // Limits the description to 255 characters, so a 300-character text keeps its first
            // 255; null or empty text passes through unchanged.
            if (!string.IsNullOrEmpty(description) && description.Length > 255)
            {
                description = description.Substring(0, 255);
            }
            return new AddExternalDataRequest
            {
                ExternalDataRequest = new ExternalDataRequest
                {
                    Data = new LicensePlateExternalDataRequestData
                    {
                        LicensePlate = licensePlateEvent.LicensePlateText,
                        Direction = licensePlateEvent.Direction,
                        List = licensePlateEvent.List,
                        Description = description,
                        AreaOfInterest = licensePlateEvent.AreaOfInterest,
                        Country = licensePlateEvent.Country,
                        Region = licensePlateEvent.Region,
                        Access = licensePlateEvent.Access,
                        VehicleColor = licensePlateEvent.VehicleColor.FirstCharToUpper(),
                        VehicleType = licensePlateEvent.VehicleType.FirstCharToUpper(),
                        LicensePlateImageUrl = imageApiUrl != null ? new ExternalDataFieldValue(ExternalDataFieldValueType.ImageUrl, imageApiUrl.ToString()) : null,
                        VehicleMake = licensePlateEvent.VehicleMake,
                        VehicleModel = licensePlateEvent.VehicleModel
                    },
                    OccurrenceTime = licensePlateEvent.OccurrenceTime,
                    ExternalDataType = StringConstants.LicensePlateExternalDataType,
                    Source = licensePlateEvent.DeviceId
                }
            };
        }

        private bool ShouldAddExternalDataSource(string deviceId)
        {
            // True when no external data sources are configured or when no entry's key equals the
            // device ID; the string match is case-sensitive.
            return configuration.ExternalDataSources == null || !configuration.ExternalDataSources.ExternalDataSourceList.Any(d => d.Key.Equals(deviceId));
        }
    }
}
