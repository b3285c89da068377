/*
 * When the upgrade flag is set, pulls prior-version settings in, clears and saves the flag, then
 * deletes old versions.
 */
namespace FensaRia.Common
{
	using Client.Properties;
	using CA.Core.ApplicationSettings;

	internal static class UpgradeData
	{
		internal static void Upgrade()
		{
			if (Settings.Default.ShouldUpgradeSettings)
			{
				Settings.Default.Upgrade();
				Settings.Default.ShouldUpgradeSettings = false;
				Settings.Default.Save();

				UpgradableSettingsProvider.DeleteOldVersions(Settings.Default.Context);
			}
		}
	}
}
