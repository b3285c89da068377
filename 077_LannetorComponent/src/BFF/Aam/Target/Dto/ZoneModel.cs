/*
 * Carries one zone's id, display name and device health; the required members must be set when the
 * object is created.
 */
using Lannetor.Component.BFF.Aam.Target.Enums;

namespace Lannetor.Component.BFF.Aam.Target.Dto;

public class ZoneModel
{
    public required string Id { get; set; }
    public required string NiceName { get; set; }
    public required ZoneDeviceHealth ZoneDeviceHealth { get; set; }

    public string? Parent { get; set; }
    public bool UiDisabled { get; set; }
}
