/*
 * The session reply; DeviceEventService copies its SessionId into the shared Configuration.
 */
using System;
using Newtonsoft.Json;

namespace Lpr.Plugin.DeviceEvents
{
    public class DeviceEventsSession
    {
        [JsonProperty("sessionId")]
        public Guid SessionId { get; set; }

        [JsonProperty("timeoutInMs")]
        public int TimeoutInMs { get; set; }
    }
}
