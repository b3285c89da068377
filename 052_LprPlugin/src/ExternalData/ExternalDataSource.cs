/*
 * One external data source entry, read from the JSON key field.
 */
using Newtonsoft.Json;

namespace Lpr.Plugin.ExternalData
{
    public class ExternalDataSource
    {
        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
