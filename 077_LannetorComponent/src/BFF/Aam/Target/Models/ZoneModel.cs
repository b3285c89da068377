/*
 * Zone entry with a device health value, an optional Parent id, and a UiDisabled flag that is
 * false unless set.
 */
using Lannetor.Component.BFF.Aam.Target.Enums;

namespace Lannetor.Component.BFF.Aam.Target.Models
{
    public class ZoneModel
    {
        public required string Id { get; set; }
        public required string NiceName { get; set; }
        public required ZoneDeviceHealth ZoneDeviceHealth { get; set; }
        public string? Parent { get; set; }
        public bool UiDisabled { get; set; }
    }
}
