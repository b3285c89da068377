namespace Lannetor.Component.BFF.Aam.Target.Enums;

/// <summary>
/// How many of a zone's devices are online.
/// </summary>
public enum ZoneDeviceHealth
{
    None,
    Online,
    Partial,
    Offline,
    NoneOnline,
    Empty,
    NoMembers,
}
