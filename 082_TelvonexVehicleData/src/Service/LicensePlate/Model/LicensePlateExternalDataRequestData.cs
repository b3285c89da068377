/*
 * Payload of license plate fields for an external data request, serialized by Newtonsoft.Json
 * under the display-style names given in JsonProperty, such as License plate. Properties that are
 * null are left out of the JSON.
 */
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.Service.Model;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Service.LicensePlate.Model
{
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    internal class LicensePlateExternalDataRequestData: ExternalData.Model.Data
    {
        [JsonProperty("License plate")]
        public string LicensePlate { get; set; }

        /// <summary>
        /// Unlike the other fields, this is an ExternalDataFieldValue object rather than a plain
        /// string, so it serializes in whatever shape that type defines.
        /// </summary>
        [JsonProperty("License plate image")]
        public ExternalDataFieldValue LicensePlateImageUrl { get; set; }

        [JsonProperty("Vehicle type")]
        public string? VehicleType { get; set; }

        [JsonProperty("Vehicle make")]
        public string? VehicleMake { get; set; }

        [JsonProperty("Vehicle model")]
        public string? VehicleModel { get; set; }

        [JsonProperty("Vehicle color")]
        public string? VehicleColor { get; set; }

        [JsonProperty("Country")]
        public string? Country { get; set; }

        [JsonProperty("Region")]
        public string? Region { get; set; }

        [JsonProperty("Direction")]
        public string? Direction { get; set; }

        [JsonProperty("Area of interest")]
        public string? AreaOfInterest { get; set; }

        [JsonProperty("Access")]
        public string? Access { get; set; }

        [JsonProperty("List")]
        public string? List { get; set; }

        [JsonProperty("Description")]
        public string? Description { get; set; }

    }
}
