/*
 * An audit log request body; the JsonProperty attributes set its Newtonsoft.Json field names, and
 * ComponentId is sent as pluginId.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Communication.Model;

public class AuditLogModel
{
    [JsonProperty("pluginId")] public string ComponentId { get; set; }

    [JsonProperty("occurrenceTime")] public string OccurrenceTime { get; set; }

    [JsonProperty("message")] public string Message { get; set; }

    [JsonProperty("userToken")] public string UserToken { get; set; }
}
