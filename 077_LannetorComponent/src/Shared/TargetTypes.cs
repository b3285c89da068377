/*
 * Target type tag strings. Note that the Zone constant's value is physicalZone, not zone.
 */
namespace Lannetor.Component.Shared;

public static class TargetTypes
{    
    public const string Site = "site";
    public const string Zone = "physicalZone";
    public const string Destination = "destination";
    public const string Device = "device";
}
