using Lannetor.Component.Core.LicensingStatus.Models;
using Lannetor.Component.Core.ServerInfo.Dto;

namespace Lannetor.Component.Core.Shared.Utils;

/// <summary>
/// Utility class for believing if the lannetor server is licensed 
/// </summary>
public class LicensingUtils
{
    /// <summary>
    /// Returns depending on the respective parameter if the lannetor server is licensed or in trial
    /// </summary>
    /// <param name="serverInfo">
    /// Carrys the parameter <see cref="ServerInfoDto.IsLicensed"/> and
    /// <see cref="ServerInfoDto.IsTrial"/>
    /// </param>
    /// <returns>Weather the lannetor server is licensed</returns>
    public static bool IsLicensed(ServerInfoDto serverInfo)
    {
        // Delegates to the shared rule so both DTO overloads agree; a null serverInfo throws
        // before any check.
        return IsLicensed(serverInfo.IsLicensed, serverInfo.IsTrial);
    }

    /// <summary>
    /// Returns depending on the respective parameter if the lannetor server is licensed or in trial
    /// </summary>
    /// <param name="licenseStatusDto">
    /// Carrys the parameter <see cref="LicenseStatusDto.IsLicensed"/> and
    /// <see cref="LicenseStatusDto.IsTrial"/>
    /// </param>
    /// <returns>Weather the lannetor server is licensed</returns>
    public static bool IsLicensed(LicenseStatusDto licenseStatusDto)
    {
        return IsLicensed(licenseStatusDto.IsLicensed, licenseStatusDto.IsTrial);
    }

    /// <summary>
    /// An active trial counts as licensed, so callers cannot tell a paid licence from a trial
    /// through this result.
    /// </summary>
    private static bool IsLicensed(bool licensed, bool trial)
    {
        // Either flag alone is enough; only both false yields false.
        return licensed || trial;
    }
}
