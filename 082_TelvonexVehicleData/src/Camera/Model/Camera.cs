using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.EventSubscription.Model;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Camera.Model;

/// <summary>
/// Input/output model for an telvonex camera from ACS
/// </summary>
public class Camera
{
    /// <summary>
    /// Name for Telvonex Camera
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// The camera serial number formatted as XX:XX:XX:XX:XX:XX. It is referred to as MAC address within Telvonex and we are adhering to this.
    /// </summary>
    [JsonProperty("DeviceSerialNumber")]
    public string MacAddress { get; init; }

    /// <summary>
    /// The camera status code: Ok, Unauthenticated, NotAccessible
    /// </summary>
    public CameraStatus Status { get; init; }

    /// <summary>
    /// Id for the camera
    /// </summary>
    [JsonProperty("CameraId")]
    public CameraIdDto CameraIdDto { get; init; } = new(string.Empty);

    /// <summary>
    /// Id for the device
    /// </summary>
    [JsonProperty("DeviceId")]
    public DeviceIdDto DeviceIdDto { get; init; } = new(string.Empty);
}

/// <summary>
/// Values start at 1, so an unset value (0) matches no named status.
/// </summary>
public enum CameraStatus
{
    Ok = 1,
    Unauthenticated,
    NotAccessible
}
