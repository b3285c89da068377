/*
 * Maps a JSON deviceId field to the string property Id.
 */
using Newtonsoft.Json;

namespace Lpr.Plugin.DeviceEvents
{
    public class Device
    {
        [JsonProperty("deviceId")]
        public string Id { get; set; }
    }
}
