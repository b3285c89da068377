/*
 * Device list response body, read from the JSON key devices.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lpr.Plugin.DeviceEvents
{
    public class Devices
    {
        [JsonProperty("devices")]
        public List<DeviceList> DeviceList { get; set; }
    }
}
