/*
 * Maps the JSON property deviceId onto a nullable string.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.EventSubscription.Model;
internal class DeviceId
{
    [JsonProperty("deviceId")]
    public string? Id { get; set; }
}
