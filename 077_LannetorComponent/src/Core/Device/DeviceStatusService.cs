/*
 * Converts a device status string to DeviceStatus by exact, case-sensitive match, throwing
 * DeviceException for anything unrecognised.
 */
using System.Text.RegularExpressions;
using Lannetor.Component.Core.Device.Exceptions;
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.Core.Device;

public static partial class DeviceStatusService
{
    public static DeviceStatus CreateDeviceStatus(string status)
    {
        return status switch
        {
            "online" => DeviceStatus.Online,
            "offline" => DeviceStatus.Offline,
            "playing" => DeviceStatus.Playing,
            "unmanaged" => DeviceStatus.Unmanaged,
            string s when ErrorRegex().IsMatch(s) => DeviceStatus.Error,
            _ => throw new DeviceException($"Unsupported device status: {status}")
        };
    }

    [GeneratedRegex("^error: .*")]
    private static partial Regex ErrorRegex();
}
