using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.EventSubscription.Model;

/// <summary>
/// Represents a publish event request to VMS.
/// </summary>
public class PublishEventsRequest
{
    /// <summary>
    /// The devices the published event applies to.
    /// </summary>
    [JsonProperty("deviceIds")]
    public List<DeviceIdDto>? DeviceIds { get; set; }

    [JsonProperty("deviceEventType")]
    public string? DeviceEventType { get; set; }

    /// <summary>
    /// Name of the camera application the event concerns.
    /// </summary>
    [JsonProperty("acapName")]
    public string? AcapName { get; set; }
}
