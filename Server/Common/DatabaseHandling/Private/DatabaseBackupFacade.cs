using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using CA.Core.ApplicationSettings;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup;

namespace Server.Common.DatabaseHandling.Private
{
    /// <summary>
    /// The backup the admin programs ask for over the IPC channel: the server's databases (the main database and the
    /// database files beside it, e.g. ACS_LOGS, ACS_RECORDINGS and LICENSE) are copied into the backup folder
    /// (registry, else the product's default) under their names and the time; beyond the backup count the oldest
    /// copies of each are deleted. Answers database file name (lower case, as the upgrade checker looks for
    /// "license.fdb") -> backup file. A backup that fails answers as the channel's callers expect a failure: a
    /// RemotingException.
    /// </summary>
    internal class DatabaseBackupFacade : MarshalByRefObject, IDatabaseBackupFacade
    {
        public IDictionary<string, string> BackupDatabases()
        {
            var adminSettings = SettingsService.Get<IServerAdminSettings>();
            var defaults = SettingsService.Get<IServerDefaultValues>();
            var databasePath = Path.GetFullPath(ServiceResolver.Resolve<IDatabaseConfigurationService>().MainDatabaseFilePath);
            var backupDirectory = adminSettings.GetBackupDirectory() ?? defaults.DefaultDatabaseBackupDir;
            var backupCount = adminSettings.GetBackupCount() ?? defaults.DefaultBackupCount;

            try
            {
                Directory.CreateDirectory(backupDirectory);
                var databasePaths = new[] { databasePath }
                    .Concat(Directory.GetFiles(Path.GetDirectoryName(databasePath), "*" + Path.GetExtension(databasePath)))
                    .Distinct(StringComparer.OrdinalIgnoreCase);
                return databasePaths.ToDictionary(path => Path.GetFileName(path).ToLowerInvariant(), path => BackupDatabase(path, backupDirectory, backupCount));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Error("Database backup failed: {0}", e);
                throw new RemotingException("Database backup failed: " + e.Message);
            }
        }

        private static string BackupDatabase(string databasePath, string backupDirectory, int backupCount)
        {
            var databaseName = Path.GetFileNameWithoutExtension(databasePath);
            var backupPath = Path.Combine(backupDirectory, string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyyMMdd_HHmmss}{2}", databaseName, DateTime.Now, Path.GetExtension(databasePath)));
            File.Copy(databasePath, backupPath, true);
            Log.Info("Database {0} backed up to {1}", databasePath, backupPath);

            // Only this database's copies (name_yyyyMMdd_HHmmss), not those of ACS_LOGS beside ACS.
            var oldBackups = new DirectoryInfo(backupDirectory).GetFiles(databaseName + "_????????_??????" + Path.GetExtension(databasePath))
                .OrderByDescending(f => f.Name, StringComparer.Ordinal)
                .Skip(backupCount);
            foreach (var oldBackup in oldBackups)
            {
                oldBackup.Delete();
            }

            return backupPath;
        }

        /// <summary>Lives as long as the channel serves it.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
