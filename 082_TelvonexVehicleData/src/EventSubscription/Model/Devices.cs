/*
 * Binds the JSON devices array to a nullable list of entries.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.EventSubscription.Model;

internal class Devices
{
    [JsonProperty("devices")]
    public List<DeviceList>? DeviceList { get; set; }
}
