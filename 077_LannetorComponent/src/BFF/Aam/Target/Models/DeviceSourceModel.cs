/*
 * A source on a device, with its id, name and enabled flag.
 */
namespace Lannetor.Component.BFF.Aam.Target.Models
{
    public class DeviceSourceModel
    {
        public required string Id { get; set; }
        public required string Name { get; set; }
        public required bool Enabled { get; set; }
    }
}
