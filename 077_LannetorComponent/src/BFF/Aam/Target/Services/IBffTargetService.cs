using Lannetor.Component.BFF.Aam.Target.Models;

namespace Lannetor.Component.BFF.Aam.Target.Services;

public interface IBffTargetService
{
    /// <summary>
    /// Zones (all, or the one zone and its sub-zones) with their device health; with
    /// withDeviceFolder also the devices assigned to those zones. An unknown zone id throws
    /// ArgumentException.
    /// </summary>
    GetTargetsResponseModel GetTargets(bool withDeviceFolder, string? zoneId = null);
}
