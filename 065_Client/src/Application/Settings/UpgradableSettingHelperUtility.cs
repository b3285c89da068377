namespace Client.Application.Settings
{
    using CA.Core;

    /// <summary>
    /// Which earlier versions' settings folders the settings provider upgrades from.
    /// </summary>
    internal static class UpgradableSettingHelperUtility
    {
        /// <summary>
        /// Only settings of an older version are upgraded to the current one; the same version, a newer one or an
        /// unreadable version number is not.
        /// </summary>
        public static bool IsUpgradingToNewerVersion(SoftwareVersion settingsVersion, SoftwareVersion currentVersion)
        {
            return settingsVersion != null && settingsVersion.IsVersionValid && settingsVersion < currentVersion;
        }
    }
}
