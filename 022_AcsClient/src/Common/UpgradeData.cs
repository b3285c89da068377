/*
 * Copies user settings from the previous version once: when the flag is set it runs the upgrade,
 * clears the flag and saves.
 */
using System;
using Telvonex.Core.Logging;
using Client.Properties;

namespace AcsClient.Common;

internal static class UpgradeData
{
    internal static void Upgrade()
    {
        Log.Debug(
            "Entering upgrade user config data. ShouldUpgrade = {0} and Client Switch (Multi-Client) = {1}",
            Settings.Default.ShouldUpgradeSettings,
            Environment.CommandLine.Contains("switched", StringComparison.Ordinal));

        if (Settings.Default.ShouldUpgradeSettings)
        {
            Settings.Default.Upgrade();
            // Clearing the flag and saving together keep the next start from upgrading again.
            Settings.Default.ShouldUpgradeSettings = false;
            Settings.Default.Save();
        }
    }
}
