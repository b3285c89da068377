/*
 * Sets the JSON shape of a speed-monitoring external data entry. The JsonProperty names, some
 * containing spaces, become the field keys. Numeric readings are wrapped as typed
 * ExternalDataFieldValue objects, while zone and classification stay plain strings.
 */
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.Service.Model;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Service.SpeedMonitoring.Model {
    internal class SpeedMonitorExternalDataRequestData: ExternalData.Model.Data {
        /// <summary>
        /// ZoneProfile is serialized under the key "Zone", not under its property name.
        /// </summary>
        [JsonProperty("Zone")]
        public string ZoneProfile { get; set; }

        [JsonProperty("Min speed")]
        public ExternalDataFieldValue MinSpeed { get; set; }

        [JsonProperty("Average speed")]
        public ExternalDataFieldValue AverageSpeed { get; set; }
        
        [JsonProperty("Max speed")]
        public ExternalDataFieldValue MaxSpeed { get; set; }
        
        [JsonProperty("Classification")]
        public string Classification { get; set; }
        
        [JsonProperty("Enter direction angle")]
        public ExternalDataFieldValue EnterBearing { get; set; }
        
        [JsonProperty("Exit direction angle")]
        public ExternalDataFieldValue ExitBearing { get; set; }
    }
}
