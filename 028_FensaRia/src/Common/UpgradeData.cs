/*
 * Migrates stored settings from a previous installation once, guarded by the ShouldUpgradeSettings
 * flag, then deletes older settings versions.
 */
using Client.Properties;
using CA.Core.ApplicationSettings;

namespace FensaRia.Common
{
    static class UpgradeData
    {
        internal static void Upgrade()
        {
            if (Settings.Default.ShouldUpgradeSettings)
            {
                Settings.Default.Upgrade();
                // The flag is cleared after Upgrade, which copies the earlier values, and saved at
                // once so later starts skip the migration.
                Settings.Default.ShouldUpgradeSettings = false;
                Settings.Default.Save();

                new Client.Application.Settings.UpgradableSettingsProvider(SettingsService.Get<IProductInformation>(), SettingsService.Get<ILocations>()).DeleteOldVersions(Settings.Default.Context);
            }
        }
    }
}
