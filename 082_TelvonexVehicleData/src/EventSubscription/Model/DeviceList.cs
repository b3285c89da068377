using Telvonex.Vehicle.Data.Cache;

namespace Telvonex.Vehicle.Data.EventSubscription.Model;

/// <summary>
/// Represents a device in a list.
/// </summary>
public class DeviceList
{
    /// <summary>
    /// Gets or sets the device ID.
    /// </summary>
    public DeviceIdDto? DeviceId { get; set; }

    /// <summary>
    /// Gets or sets the name of the device.
    /// </summary>
    public string? Name { get; set; }
}
