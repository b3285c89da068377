/*
 * Copies the plugin's SQLite database into a new timestamped file inside a given folder, using
 * SQLite's backup API between two open connections. Backup names the file from the current UTC
 * time and reports the outcome as 0 for success or 1 for failure, logging each step.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace SmartSearchCore
{
    public class Backuper: IBackuper {
        
        private readonly ILogger<Backuper> logger;

        public Backuper(ILogger<Backuper> logger) {
            this.logger = logger;
        }

        /// <summary>
        /// The timestamp runs from the four-digit year down to milliseconds, so names sort
        /// chronologically, and two backups started in the same millisecond get the same name.
        /// </summary>
        public static string GetBackupFilename(DateTime dateTime) {
            return string.Format(
                "{0}{1:yyyyMMddHHmmssfff}{2}",
                Constants.PluginDatabaseBackupFileNamePrefix,
                dateTime,
                Constants.PluginDatabaseFileExtension
            );
        } 

        public int Backup(string backupPath) {
            logger.LogInformation("Backup...");
            var backupFilename = Path.Combine(
                backupPath,
                GetBackupFilename(DateTime.UtcNow)
            );

            logger.LogInformation("Backup: " + Constants.PluginDatabaseFileName);
            logger.LogInformation("Create: " + backupFilename);

            try {
                // Opening with ReadWrite rather than ReadWriteCreate makes a missing source file
                // fail on Open instead of being created empty.
                var sourceBuilder = new SqliteConnectionStringBuilder {
                    DataSource = Constants.PluginDatabaseFileName,
                    Mode = SqliteOpenMode.ReadWrite
                };

                logger.LogInformation(string.Format("Source connection string: {0}", sourceBuilder));

                using (var sourceDb = new SqliteConnection(sourceBuilder.ToString())) {
                    sourceDb.Open();

                    // ReadWriteCreate lets Open create the new backup file.
                    var destBuilder = new SqliteConnectionStringBuilder {
                        DataSource = backupFilename,
                        Mode = SqliteOpenMode.ReadWriteCreate
                    };

                    logger.LogInformation(string.Format("Backup destination connection string: {0}", destBuilder));

                    using (var destDb = new SqliteConnection(destBuilder.ToString())) {
                        destDb.Open();

                        logger.LogInformation("Backup database");
                        // Both connections must already be open here; the destination is closed
                        // before the source.
                        sourceDb.BackupDatabase(destDb);
                    }
                }
            } catch (Exception e) {
                logger.LogError(string.Format("Backup failed: {0}", e));
                return 1;
            }

            logger.LogInformation("Backup complete!");
            return 0;
        }
    }

    public interface IBackuper {
        int Backup(string backupPath);
    }
}
