/*
 * Holds the fixed names and paths shared by the installer, storage, service wrapper and logging.
 * Program files go under Program Files, while data, databases, media, logs and config go under the
 * common application data folder, each inside the same relative plugin folder.
 */
using System;
using System.IO;

namespace SmartSearchCore
{
    public static class Constants
    {
        private const string PluginName = "Smart Search";

        public const string ProgramFilesZipFileName = "files.zip";
        public const string PluginDatabaseFileExtension = ".sqlite3";

        public const LogLevel MinLogLevel = LogLevel.Information;

        /// <summary>
        /// This is 10,000,000 bytes. WriteFile rolls the log over once the existing file is larger
        /// than this.
        /// </summary>
        public const long LogMaxSize = 10 * 1000 * 1000;

        public const string AcsBackupPathEnvVar = "ACS_BACKUP_PATH";

        #region Settings keys
        /// <summary>
        /// These are keys of rows in the main database's fs_settings table, whose values are JSON
        /// carrying an absolutePath.
        /// </summary>
        public const string SettingsTrackDbLocationKey = "trackDbLocation";
        public const string SettingsNewTrackDbLocationKey = "newTrackDbLocation";
        #endregion

        private static readonly string PluginPath = Path.Combine("Contoso Systems", PluginName);

        public static readonly string PluginProgramFilesPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), PluginPath);

        public static readonly string PluginServiceFileName =
            Path.Combine(PluginProgramFilesPath, "ZenneNia.exe");

        public static readonly string PluginServiceConfigurationFileName =
            Path.Combine(PluginProgramFilesPath, "ZenneNia.xml");

        public static readonly string PluginProgramDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PluginPath);

        public static readonly string PluginDataPath =
            Path.Combine(PluginProgramDataPath, "data");

        public static readonly string PluginMainDatabaseFileName = "smartSearch.sqlite3";

        /// <summary>
        /// Only the file name is fixed here; Storage reads the folder from the settings at run
        /// time.
        /// </summary>
        public static readonly string PluginTracksDatabaseFileName = "smartSearchTracks.sqlite3";

        public static readonly string PluginDatabaseFilePath =
            Path.Combine(PluginDataPath, PluginMainDatabaseFileName);

        /// <summary>
        /// Storage.GetBackupFilename follows this prefix with a yyyyMMddHHmmssfff timestamp and
        /// PluginDatabaseFileExtension.
        /// </summary>
        public static readonly string PluginDatabaseBackupFileNamePrefix = "smartSearch-backup-";

        public static readonly string PluginMediaPath =
            Path.Combine(PluginProgramDataPath, "media");

        public static readonly string PluginLogsPath =
            Path.Combine(PluginProgramDataPath, "logs");

        public static readonly string PluginConfigPath =
            Path.Combine(PluginProgramDataPath, "config");

        public static readonly string LogPath =
            Path.Combine(PluginLogsPath, "CalvoVex.log");

        /// <summary>
        /// There is a single rollover file, overwritten on each rollover, so at most one older log
        /// is kept.
        /// </summary>
        public static readonly string LogRolloverPath =
            Path.Combine(PluginLogsPath, "CalvoVex.0.log");
    }
}
