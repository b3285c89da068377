/*
 * Fills in default values on the shared application settings object. Each entry is replaced only
 * when it is null or empty, so values a user already chose survive and repeated calls change
 * nothing further; the method changes the in-memory settings and does not save them.
 */
using CA.Core.IO;

using AppSettings = Client.Properties.Settings;

#pragma warning disable 1591

namespace Client.Configuration.Application.Settings
{
    /// <summary>
    /// A class containing all the default settings in the Core module.
    /// </summary>
    public static class CoreDefaultSettings
    {
        public static void LoadDefaultSettings()
        {
            // A null list is replaced by a new empty one, so the setting always holds a list after
            // this runs.
            if (AppSettings.Default.DoNotShowAgainElements == null)
            {
                AppSettings.Default.DoNotShowAgainElements = new DoNotShowAgainList();
            }

            // Paths depending on the environment
            if (string.IsNullOrEmpty(AppSettings.Default.ExportLogsPath))
            {
                AppSettings.Default.ExportLogsPath = PathUtilities.GetMyDocumentsPath();
            }

            if (string.IsNullOrEmpty(AppSettings.Default.FirmwarePath))
            {
                AppSettings.Default.FirmwarePath = PathUtilities.GetMyDocumentsPath();
            }

            if (string.IsNullOrEmpty(AppSettings.Default.SoundFilePath))
            {
                // Sounds default to the music folder, snapshots to pictures, and the export,
                // firmware and report paths to documents.
                AppSettings.Default.SoundFilePath = PathUtilities.GetMyMusicPath();
            }

            if (string.IsNullOrEmpty(AppSettings.Default.ServerReportPath))
            {
                AppSettings.Default.ServerReportPath = PathUtilities.GetMyDocumentsPath();
            }

            if (string.IsNullOrEmpty(AppSettings.Default.SnapshotPath))
            {
                AppSettings.Default.SnapshotPath = PathUtilities.GetMyPicturesPath();
            }

            // Initializing DeviceReporting_Path
            if (string.IsNullOrEmpty(AppSettings.Default.DeviceReporting_Path))
            {
                AppSettings.Default.DeviceReporting_Path = PathUtilities.GetMyDocumentsPath();
            }
        }
    }
}
