/*
 * Registry key paths derived from one base key. The static fields are initialized in declaration
 * order, so each one can build on the ones above it.
 */
namespace Setup.CustomActions.Util
{
    internal static class RegistryPaths
    {
        internal static string AcsBaseRegPath = @"SOFTWARE\Telvonex Communications";
        internal static string AcsServerRegPath = AcsBaseRegPath + @"\PribeVo Server";
        internal static string AcsStationRegPath = AcsBaseRegPath + @"\PribeVo";
        /// <summary>
        /// Relative to HKEY_USERS: the S-1-5-18 prefix selects the LocalSystem account's hive.
        /// </summary>
        internal static string AcsStationSystemUserRegPath = @"S-1-5-18\" + AcsStationRegPath;
    }
}
