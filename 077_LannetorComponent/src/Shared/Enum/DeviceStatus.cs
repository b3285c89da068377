/*
 * Device states. Online is value 0, so default instances read Online.
 */
namespace Lannetor.Component.Shared.Enum;

public enum DeviceStatus
{
    Online,
    Offline,
    Playing,
    Unmanaged,
    Error,
    Unknown,
    Unprovisioned
}
