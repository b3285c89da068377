using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Common.LicenseHandlingNew.Private;

/// <summary>
/// Provides a set of helper/extension methods to improve usability for the <see cref="ILicenseInformationService"/>.
/// </summary>
internal static class LicenseInformationHelper
{
    /// <summary>
    /// A license counts as expiring once its EndTime is within 61 days of now. With EndTime 60 days
    /// ahead it is expiring; at 62 days ahead it is not yet.
    /// </summary>
    private static readonly TimeSpan ExpireWarningTimeSpan = TimeSpan.FromDays(61);

    /// <summary>
    /// Gets an IEnumerable with all expiration times (not available on non-licenseable servers).
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static IEnumerable<DateTime> ExpirationTimes(this IEnumerable<LicenseInformation> licenseInformation)
    {
        // Servers with no EndTime are skipped. The query is lazy and is re-evaluated against the
        // source on every enumeration.
        var expirationTimes = licenseInformation.Where(x => x.EndTime is not null).Select(information => information.EndTime!.Value);
        return expirationTimes;
    }

    /// <summary>
    /// Gets an IEnumerable with all expired licenses.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static IEnumerable<LicenseInformation> ExpiredLicenses(this IEnumerable<LicenseInformation> licenseInformation)
    {
        var expired = licenseInformation.Where(information => information.IsExpired());
        return expired;
    }

    /// <summary>
    /// Check if the license status is Unlicensed.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static bool IsExpired(this LicenseInformation licenseInformation)
    {
        // Only the Unlicensed status counts as expired here; EndTime is not looked at.
        // SoftUnlicensed is tested separately by IsSoftUnlicensed.
        return licenseInformation.LicenseStatus == LicenseStatus.Unlicensed;
    }

    /// <summary>
    /// Check if the license status is SoftUnlicensed.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static bool IsSoftUnlicensed(this LicenseInformation licenseInformation)
    {
        return licenseInformation.LicenseStatus == LicenseStatus.SoftUnlicensed;
    }

    /// <summary>
    /// Gets an IEnumerable with all unlicensed licenses.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static IEnumerable<LicenseInformation> SoftUnlicensedLicenses(this IEnumerable<LicenseInformation> licenseInformation)
    {
        var soft = licenseInformation.Where(information => information.IsSoftUnlicensed());
        return soft;
    }

    /// <summary>
    /// Gets an IEnumerable with all expiring licenses.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static IEnumerable<LicenseInformation> ExpiringLicenses(this IEnumerable<LicenseInformation> licenseInformation)
    {
        var expired = licenseInformation.Where(information => IsExpiring(information));
        return expired;
    }
    /// <summary>
    /// Check if the license is about to expire (renewal date is about to occur).
    /// Please note that this can happen, within a fairly extended warning timespan, while the server still is functioning according to its license status (not member of the expired licenses enumerable).
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static bool IsExpiring(this LicenseInformation licenseInformation)
    {
        // Unlicensed and SoftUnlicensed licenses are never reported as expiring, so they don't
        // show up under both warnings. Trial and grace licenses can still be expiring.
        if (!licenseInformation.IsExpired() && !licenseInformation.IsSoftUnlicensed())
        {
            // EndTime is compared with UtcNow, so it is taken as UTC. A null EndTime never counts
            // as expiring. A past EndTime on a license that is still licensed does count.
            return licenseInformation.EndTime is not null && licenseInformation.EndTime < DateTime.UtcNow.Add(ExpireWarningTimeSpan);
        }

        return false;
    }

    /// <summary>
    /// Gets an IEnumerable with all licenses with license status Trial.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static IEnumerable<LicenseInformation> TrialLicenses(this IEnumerable<LicenseInformation> licenseInformation)
    {
        var trial = licenseInformation.Where(information => information.LicenseStatus == LicenseStatus.Trial);
        return trial;
    }

    /// <summary>
    /// Gets an IEnumerable with all licenses with license status LicenseGrace.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static IEnumerable<LicenseInformation> GraceLicenses(this IEnumerable<LicenseInformation> licenseInformation)
    {
        var grace = licenseInformation.Where(information => information.LicenseStatus == LicenseStatus.LicenseGrace);
        return grace;
    }

    /// <summary>
    /// Gets an IEnumerable with all licenses with license status ResyncGrace.
    /// </summary>
    /// <param name="licenseInformation"></param>
    /// <returns></returns>
    public static IEnumerable<LicenseInformation> ResyncGraceLicenses(this IEnumerable<LicenseInformation> licenseInformation)
    {
        var grace = licenseInformation.Where(information => information.LicenseStatus == LicenseStatus.ResyncGrace);
        return grace;
    }
}
