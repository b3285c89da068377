/*
 * Root object of the exported system description JSON. It holds an apiVersion of 1.0, a UTC
 * timestamp taken when the object is created and the list of product entries.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Client.Configuration.ConnectedServices.SystemDescriptionExport.Private.Json
{
    [JsonObject]
    [Serializable]
    class SystemDescriptionData
    {
        [JsonProperty("apiVersion")]
        public string ApiVersion = "1.0";

        [JsonProperty("exportDate")]
        public DateTime DateTime = DateTime.UtcNow;

        [JsonProperty("data")]
        public List<ProductData> Data { get; set; }
    }
}
