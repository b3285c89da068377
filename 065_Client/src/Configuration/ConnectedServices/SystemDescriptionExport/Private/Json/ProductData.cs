/*
 * Record of one product entry in the exported system description; the JsonProperty attributes give
 * each property its JSON key, for example Serial is written as serialNumber.
 */
using Newtonsoft.Json;

namespace Client.Configuration.ConnectedServices.SystemDescriptionExport.Private.Json
{
    public class ProductData
    {
        [JsonProperty("serialNumber")]
        public string Serial { get; set; }
        [JsonProperty("product")]
        public string Product { get; set; }
        [JsonProperty("model")]
        public string Model { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
