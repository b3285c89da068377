/*
 * Manages the plugin's SQLite databases: it backs up the main database to a timestamped file,
 * deletes the separately placed tracks database, and relocates that database when a new location
 * is pending. Remove and Move both read location settings from the main database's fs_settings
 * table. There a location is stored as JSON, and ParseLocation extracts its absolutePath. Each
 * public operation catches and logs all exceptions; Backup reports failure as 1, while Remove and
 * Move return nothing.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Data.Sqlite;

namespace SmartSearchCore
{
    public class Storage : IStorage
    {
        private readonly ILogger<Storage> logger;

        public Storage(ILogger<Storage> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The yyyyMMddHHmmssfff format yields 17 digits from year down to millisecond. Backup
        /// names therefore sort in time order, and two backups clash only within the same
        /// millisecond.
        /// </summary>
        public static string GetBackupFilename(DateTime dateTime)
        {
            return $"{Constants.PluginDatabaseBackupFileNamePrefix}{dateTime:yyyyMMddHHmmssfff}{Constants.PluginDatabaseFileExtension}";
        }

        public int Backup(string backupPath)
        {
            logger.LogInformation($"Backup...");

            var backupFilename = GetBackupFilename(DateTime.UtcNow);
            // backupPath must name an existing folder, since SQLite cannot create the file
            // otherwise. Commander only rejects a null or empty value.
            var destInFile = Path.Combine(backupPath, backupFilename);

            logger.LogInformation($"Backup: {Constants.PluginDatabaseFilePath}");
            logger.LogInformation($"Create: {destInFile}");

            try
            {
                // The ReadWrite mode does not create files, so a missing main database makes Open
                // fail instead of producing an empty file.
                var mainBuilder = new SqliteConnectionStringBuilder
                {
                    DataSource = Constants.PluginDatabaseFilePath,
                    Mode = SqliteOpenMode.ReadWrite,
                };
                logger.LogInformation($"Source connection string: {mainBuilder}");

                using (var srcConnection = new SqliteConnection(mainBuilder.ToString()))
                {
                    srcConnection.Open();

                    var destBuilder = new SqliteConnectionStringBuilder
                    {
                        DataSource = destInFile,
                        Mode = SqliteOpenMode.ReadWriteCreate,
                    };
                    logger.LogInformation($"Backup destination connection string: {destBuilder}");

                    using (var destConnection = new SqliteConnection(destBuilder.ToString()))
                    {
                        destConnection.Open();

                        logger.LogInformation($"Backup database");
                        // SQLite's online backup copies the whole main database into the
                        // destination file, replacing whatever that file held.
                        srcConnection.BackupDatabase(destConnection);
                    }
                }
            }
            catch (Exception e)
            {
                logger.LogError($"Backup failed: {e}");
                // Any failure, including a missing source or an unwritable destination, is logged
                // and reported as 1.
                return 1;
            }

            logger.LogInformation($"Backup complete!");
            return 0;
        }

        public static string ParseLocation(string locationJson)
        {
            // For example, a stored value {"absolutePath":"D:\\Tracks"} captures D:\\Tracks, and
            // the doubled backslashes become single ones, giving D:\Tracks. The capture ends at
            // the first double quote.
            Regex regex = new Regex("\"absolutePath\":\\s*\"([^\"]+)\"");
            Match match = regex.Match(locationJson);
            if (!match.Success || match.Groups.Count <= 1)
            {
                // Returns null when the value has no absolutePath entry.
                return null;
            }
            // BackSlashes get escaped in the database
            return match.Groups[1].Value.Replace("\\\\", "\\");
        }

        // The tracks db is not stored in app/data folder. It's not trivial to find the host application's installation files,
        // therefore find out the location by querying the main db instead
        public void Remove()
        {
            logger.LogInformation($"Remove...");

            // Stays null when no trackDbLocation row exists, and then nothing is deleted.
            var location = (string)null;

            try
            {
                var mainBuilder = new SqliteConnectionStringBuilder
                {
                    DataSource = Constants.PluginDatabaseFilePath,
                    Mode = SqliteOpenMode.ReadWrite,
                };
                logger.LogInformation($"Main connection string: {mainBuilder}");

                using (var connection = new SqliteConnection(mainBuilder.ToString()))
                {
                    connection.Open();

                    var command = connection.CreateCommand();
                    // SELECT * relies on column 0 being the key and column 1 the value, as read
                    // below.
                    command.CommandText = @"SELECT * FROM fs_settings WHERE key = $key";
                    command.Parameters.AddWithValue("$key", Constants.SettingsTrackDbLocationKey);

                    logger.LogDebug($"Executing query: {command}");
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var newKey = reader.GetString(0);
                            var value = reader.GetString(1);
                            logger.LogDebug($"Executed query: {newKey}={value}");
                            // Each row overwrites location, so with several rows the last one
                            // decides, even when it does not parse.
                            location = ParseLocation(value);
                        }
                    }
                }

                if (location == null)
                {
                    return;
                }

                var destInFile = Path.Combine(location, Constants.PluginTracksDatabaseFileName);

                logger.LogInformation($"Delete: {destInFile}");
                // File.Delete does nothing when the file is absent. The main database is left for
                // Uninstall, which removes the whole data folder.
                File.Delete(destInFile);
            }
            catch (Exception e)
            {
                // Errors are only logged, so Commander goes on to uninstall.
                logger.LogError($"Remove failed: {e}");
            }
        }

        // Upgrade, need to change location for previous track db file and then update key values in main database
        public void Move()
        {
            logger.LogInformation($"Move...");

            try
            {
                var mainBuilder = new SqliteConnectionStringBuilder
                {
                    DataSource = Constants.PluginDatabaseFilePath,
                    Mode = SqliteOpenMode.ReadWrite,
                };
                logger.LogInformation($"Main connection string: {mainBuilder}");

                // This is the source folder when trackDbLocation is missing or does not parse.
                var location = Constants.PluginDataPath;
                var newLocation = (string)null;
                var newLocationJson = (string)null;

                using (var connection = new SqliteConnection(mainBuilder.ToString()))
                {
                    connection.Open();

                    var command = connection.CreateCommand();
                    command.CommandText = @"SELECT * FROM fs_settings WHERE key = $key1 OR key = $key2";
                    command.Parameters.AddWithValue("$key1", Constants.SettingsTrackDbLocationKey);
                    command.Parameters.AddWithValue("$key2", Constants.SettingsNewTrackDbLocationKey);

                    logger.LogDebug($"Executing query: {command}");
                    using (var reader = command.ExecuteReader())
                    {
                        // Rows whose value does not parse are skipped, and for a repeated key the
                        // last valid row wins. newLocationJson keeps the raw JSON so it can be
                        // stored under trackDbLocation unchanged.
                        while (reader.Read())
                        {
                            var key = reader.GetString(0);
                            var value = reader.GetString(1);
                            logger.LogDebug($"Executed query: {key}={value}");

                            var newValue = ParseLocation(value);
                            if (newValue != null)
                            {
                                if (key == Constants.SettingsNewTrackDbLocationKey)
                                {
                                    newLocation = newValue;
                                    newLocationJson = value;
                                }
                                else if (key == Constants.SettingsTrackDbLocationKey)
                                {
                                    location = newValue;
                                }
                            }
                        }
                    }

                    // Without a parseable newTrackDbLocation row, nothing is moved or changed.
                    if (!string.IsNullOrEmpty(newLocation))
                    {
                        var srcFile = Path.Combine(location, Constants.PluginTracksDatabaseFileName);
                        var destInFile = Path.Combine(newLocation, Constants.PluginTracksDatabaseFileName);

                        logger.LogInformation($"Move: {srcFile}");
                        logger.LogInformation($"Create: {destInFile}");

                        // Creates the target folder and any missing parents; this has no effect
                        // when the folder exists.
                        Directory.CreateDirectory(newLocation);

                        // Full paths are compared ignoring case, so D:\Data\x and d:\data\X count
                        // as the same file and nothing is moved.
                        if (string.Equals(Path.GetFullPath(srcFile), Path.GetFullPath(destInFile), StringComparison.OrdinalIgnoreCase))
                        {
                            logger.LogInformation($"Database already at new location");
                        }
                        else if (File.Exists(srcFile))
                        {
                            // Clears any file at the destination first, because File.Move fails
                            // when the target already exists.
                            File.Delete(destInFile);
                            File.Move(srcFile, destInFile);
                        }
                        else
                        {
                            // Here nothing was moved. The SetAccessControl call below needs
                            // destInFile to exist; if it does not, the call throws and the
                            // settings stay unchanged.
                            logger.LogWarning($"No database file to move");
                        }

                        logger.LogDebug($"Update with admin security: {destInFile}");
                        var administratorsSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        var administratorOnlySecurity = new FileSecurity();
                        // The file keeps only a full-control rule for Administrators, with
                        // inherited rules removed. InheritanceFlags.None is used because a file
                        // has no children.
                        administratorOnlySecurity.SetAccessRuleProtection(true, false);
                        var rule = new FileSystemAccessRule(
                            administratorsSid,
                            FileSystemRights.FullControl,
                            InheritanceFlags.None,
                            PropagationFlags.None,
                            AccessControlType.Allow);
                        administratorOnlySecurity.AddAccessRule(rule);
                        File.SetAccessControl(destInFile, administratorOnlySecurity);

                        // The delete and the insert commit together. The settings therefore show
                        // either the pending key still in place, or trackDbLocation already
                        // pointing at the new folder, never a mix.
                        using (var transaction = connection.BeginTransaction())
                        {
                            logger.LogInformation($"Delete: {Constants.SettingsNewTrackDbLocationKey}");
                            var deleteCommand = transaction.Connection.CreateCommand();
                            deleteCommand.CommandText = @"DELETE FROM fs_settings WHERE key = $key";
                            deleteCommand.Parameters.AddWithValue("$key", Constants.SettingsNewTrackDbLocationKey);
                            logger.LogDebug($"Executing query: {deleteCommand}");
                            var rows = deleteCommand.ExecuteNonQuery();
                            logger.LogDebug($"Executed query: {rows}");

                            logger.LogInformation($"Update: {Constants.SettingsTrackDbLocationKey}");
                            var updateCommand = transaction.Connection.CreateCommand();
                            // Stores the raw JSON read from newTrackDbLocation, so trackDbLocation
                            // keeps the format that ParseLocation expects.
                            updateCommand.CommandText = @"INSERT OR REPLACE INTO fs_settings (key, value) VALUES ($key, $value)";
                            updateCommand.Parameters.AddWithValue("$key", Constants.SettingsTrackDbLocationKey);
                            updateCommand.Parameters.AddWithValue("$value", newLocationJson);
                            logger.LogDebug($"Executing query: {updateCommand}");
                            rows = updateCommand.ExecuteNonQuery();
                            logger.LogDebug($"Executed query: {rows}");

                            transaction.Commit();
                        }   
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, and Commander still starts the service.
                logger.LogError($"Move failed: {e}");
            }
        }
    }
}
