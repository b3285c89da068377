/*
 * Forwards speed-monitoring events to an external data service. SendEventDataAsync first
 * deserializes every event, then keeps only the records that pass attribute validation. It then
 * sends each kept record as an external data entry whose source is the device id, registering that
 * source first when the configuration does not list it. Each record that is sent increments the
 * shared speed monitor counter that TelemetryService later reports and resets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Common.DataValidation;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.EventSubscription.Model;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.Service.Model;
using Telvonex.Vehicle.Data.Service.SpeedMonitoring.Model;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Service.SpeedMonitoring {
    internal class SpeedMonitorEventService : EventService, ISpeedMonitorEventService {
        private readonly IExternalDataService externalDataService;
        private readonly Configuration configuration;
        private readonly IDataValidationService dataValidationService;
        
        public SpeedMonitorEventService(IExternalDataService externalDataService, Configuration configuration, ILogger<SpeedMonitorEventService> logger, 
            ITelvonexHttpClientFactory httpClientFactory, TelemetryData telemetryData, IDataValidationService dataValidationService) : base(httpClientFactory, logger, telemetryData) {
            this.externalDataService = externalDataService;
            this.configuration = configuration;
            this.dataValidationService = dataValidationService;
        }

        public override string EventName => StringConstants.SpeedMonitorEvent;

        public override string AcapName => StringConstants.SpeedMonitoringAcapName;

        public override async Task SendEventDataAsync(IEnumerable<Event> deviceEvents, CancellationToken ct) {
            var speedMonitorDataList = new List<SpeedMonitorData>();
            foreach (var deviceEvent in deviceEvents) {
                // All events are deserialized before anything is sent, so one malformed payload
                // throws out of the method and none of the batch is forwarded.
                speedMonitorDataList.Add(JsonConvert.DeserializeObject<SpeedMonitorData>(deviceEvent.EventJsonData));
            }

            var validatedSpeedMonitorData = new List<SpeedMonitorData>();
            foreach (var speedMonitorData in speedMonitorDataList) {
                // Records that fail validation are dropped silently and are not counted in
                // telemetry.
                bool isValid = dataValidationService.TryValidateData(speedMonitorData);
                if (isValid) {
                    validatedSpeedMonitorData.Add(speedMonitorData);
                }
            }

            foreach (var speedMonitorData in validatedSpeedMonitorData) {
                // A record needs its device registered as an external data source before its data
                // is added. When the configuration holds no source list at all, registration is
                // attempted for every record.
                if (configuration.ExternalDataSources == null || !configuration.ExternalDataSources.ExternalDataSourceList.Any(d => d.Key.Equals(speedMonitorData.DeviceId))) {
                    bool externalDataSourceAdded = await externalDataService.AddExternalDataSourceAsync(speedMonitorData.DeviceId, ct);
                    if (externalDataSourceAdded) {
                        // The source list is fetched and cached again only after a successful
                        // registration.
                        await externalDataService.GetAndCacheExternalDataSourceListAsync(ct);
                    } else {
                        // If registration fails, this record is skipped and not counted, and the
                        // loop continues with the next one.
                        continue;
                    }
                }
                AddExternalDataRequest addExternalDataRequest = GetAddExternalDataRequest(speedMonitorData);
                await externalDataService.AddExternalDataAsync(addExternalDataRequest, ct);
                // The counter is incremented after each AddExternalDataAsync call completes. An
                // exception from that call leaves the counter unchanged for this record and ends
                // the loop.
                TelemetryData.NumberOfSpeedMonitorEvents++;
            }
        }

        /// <summary>
        /// Copies the record into a request. Each number is formatted with the invariant culture,
        /// so a speed of 24.7 is always sent as "24.7" and never as "24,7" on a comma-decimal
        /// system. Source is the device id, the same key used for source registration above.
        /// </summary>
        private static AddExternalDataRequest GetAddExternalDataRequest(SpeedMonitorData speedMonitorData) {
            return new AddExternalDataRequest {
                ExternalDataRequest = new ExternalDataRequest {
                    Data = new SpeedMonitorExternalDataRequestData {
                        ZoneProfile = speedMonitorData.ZoneProfile,
                        MinSpeed = new ExternalDataFieldValue(ExternalDataFieldValueType.Number, speedMonitorData.MinimumSpeed.ToString(CultureInfo.InvariantCulture)),
                        AverageSpeed = new ExternalDataFieldValue(ExternalDataFieldValueType.Number, speedMonitorData.AverageSpeed.ToString(CultureInfo.InvariantCulture)),
                        MaxSpeed = new ExternalDataFieldValue(ExternalDataFieldValueType.Number, speedMonitorData.MaximumSpeed.ToString(CultureInfo.InvariantCulture)),
                        Classification = speedMonitorData.Classification,
                        EnterBearing = new ExternalDataFieldValue(ExternalDataFieldValueType.Number, speedMonitorData.EnterBearing.ToString(CultureInfo.InvariantCulture)),
                        ExitBearing = new ExternalDataFieldValue(ExternalDataFieldValueType.Number, speedMonitorData.ExitBearing.ToString(CultureInfo.InvariantCulture))
                    },
                    OccurrenceTime = speedMonitorData.OccurrenceTime,
                    ExternalDataType = StringConstants.SpeedMonitorExternalDataType,
                    Source = speedMonitorData.DeviceId
                }
            };
        }
    }
}
