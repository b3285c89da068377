/*
 * Response with the zone and device models. Both lists must be set when the object is created.
 */
namespace Lannetor.Component.BFF.Aam.Target.Models
{
    public class GetTargetsResponseModel
    {
        public required List<ZoneModel> Zones { get; init; }
        public required List<DeviceModel> Devices { get; init; }
    }
}
