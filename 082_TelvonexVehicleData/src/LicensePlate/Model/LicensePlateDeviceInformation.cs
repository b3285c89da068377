namespace Telvonex.Vehicle.Data.LicensePlate.Model;

/// <summary>
/// A licence-plate camera as the configuration pages and sheet show it.
/// </summary>
public record LicensePlateDeviceInformation(
    string DeviceId,
    string DeviceName,
    string MacAddress,
    string Status,
    string? AcapVersion,
    string? AcapStatus,
    string? LatestEvent,
    string? TotalAllowList,
    string? TotalBlockList,
    string? TotalCustomList,
    string? GroupName);
