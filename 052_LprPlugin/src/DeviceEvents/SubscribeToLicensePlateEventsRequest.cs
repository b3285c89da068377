/*
 * Request body carrying device ids under the JSON key deviceIds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lpr.Plugin.DeviceEvents
{
    public class SubscribeToLicensePlateEventsRequest
    {
        [JsonProperty("deviceIds")]
        public List<string> DeviceIds { get; set; }
    }
}
