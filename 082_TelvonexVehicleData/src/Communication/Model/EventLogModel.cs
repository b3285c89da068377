/*
 * An event log request body; JsonProperty sets the Newtonsoft.Json names, and ComponentId is sent
 * as pluginId.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Communication.Model;

public class EventLogModel
{
    [JsonProperty("pluginId")] public string ComponentId { get; set; }

    [JsonProperty("occurrenceTime")] public string OccurrenceTime { get; set; }

    [JsonProperty("message")] public string Message { get; set; }
}
