using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CA.Core.ApplicationSettings;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup;

namespace Server.Common.DatabaseHandling.Private
{
    /// <summary>
    /// The backup the admin console asks for over the IPC channel: the main database file is copied into the backup
    /// folder (registry, else the product's default) under its name and the time; beyond the backup count the oldest
    /// copies of it are deleted. Answers database name -> backup file.
    /// </summary>
    internal class DatabaseBackupFacade : MarshalByRefObject, IDatabaseBackupFacade
    {
        public IDictionary<string, string> BackupDatabases()
        {
            var adminSettings = SettingsService.Get<IServerAdminSettings>();
            var defaults = SettingsService.Get<IServerDefaultValues>();
            var databasePath = ServiceResolver.Resolve<IDatabaseConfigurationService>().MainDatabaseFilePath;
            var backupDirectory = adminSettings.GetBackupDirectory() ?? defaults.DefaultDatabaseBackupDir;
            var backupCount = adminSettings.GetBackupCount() ?? defaults.DefaultBackupCount;

            var databaseName = Path.GetFileNameWithoutExtension(databasePath);
            Directory.CreateDirectory(backupDirectory);
            var backupPath = Path.Combine(backupDirectory, string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyyMMdd_HHmmss}{2}", databaseName, DateTime.Now, Path.GetExtension(databasePath)));
            File.Copy(databasePath, backupPath, true);
            Log.Info("Database {0} backed up to {1}", databasePath, backupPath);

            var oldBackups = new DirectoryInfo(backupDirectory).GetFiles(databaseName + "_*" + Path.GetExtension(databasePath))
                .OrderByDescending(f => f.Name, StringComparer.Ordinal)
                .Skip(backupCount);
            foreach (var oldBackup in oldBackups)
            {
                oldBackup.Delete();
            }

            return new Dictionary<string, string> { { databaseName, backupPath } };
        }

        /// <summary>Lives as long as the channel serves it.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
