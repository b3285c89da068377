using Telvonex.Core.Logging;
using DatabaseMaintenance.Exceptions;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;
using System;
using System.Globalization;
using System.Linq;

namespace DatabaseMaintenance.Database
{
    public class DatabaseTools : IDatabaseTools
    {
        /// <summary>
        /// Setting id stored in the AppSetttings table when 
        /// AcsMaintainer is the orgin of database maintenance call
        /// </summary>
        private const int AcsDatabaseMaintainerSettingId = 300;

        /// <summary>
        /// Setting id stored in the AppSetttings table when 
        /// AcsSetup is the orgin of database maintenance call
        /// </summary>
        private const int AcsSetupSettingId = 301;

        /// <summary>
        /// Setting id stored in the AppSetttings table when 
        /// Database maintenance service is the orgin of database maintenance call
        /// </summary>
        private const int DatabaseMaintenanceServiceSettingId = 302;

        /// <summary>
        /// This pairs the APPSETTINGS key of a counter with the setting id that is used when the
        /// row is first inserted.
        /// </summary>
        private struct Caller
        {
            public string Name;
            public int SettingId;
        }

        /// <summary>
        /// Returns a (minimum, maximum) pair that grows linearly with the file size in GiB. The
        /// minimum is rounded down and the maximum rounded up to a multiple of 10, so the pair
        /// always brackets the raw rates. For 3 GiB the minimum is Floor(3 * 5 / 10) * 10 = 10 and
        /// the maximum is Ceiling(45 / 10) * 10 = 50. A size of zero gives (0, 0).
        /// </summary>
        public Tuple<double, double> EstimateMaintenanceTime(long databaseSize)
        {
            // 1073741824 is 2^30, so the size is converted to GiB at a rate of 5 per GiB before
            // flooring to a multiple of 10. Below 2 GiB this is always 0.
            double minimumEstimate = Math.Floor((databaseSize / 1073741824d) * 5 / 10) * 10;
            double maximumEstimate = (databaseSize / 1073741824d) * 15;
            // round up to nearest 10
            maximumEstimate = Math.Ceiling(maximumEstimate / 10) * 10;

            return Tuple.Create(minimumEstimate, maximumEstimate);
        }

        public string GetConnectionString(string databaseFileName)
        {
            // Create the initial connection string builder
            var connectionStringBuilder = new FbConnectionStringBuilder
            {
                Database = databaseFileName,
                ServerType = FbServerType.Embedded,
                UserID = "SYSDBA",
                Password = "masterkey",
                Charset = "UTF8",
                Dialect = 3,
                Pooling = false
            };

            return connectionStringBuilder.ConnectionString;
        }

        /// <summary>
        /// Reads info of database from file header of given database file.
        /// </summary>
        /// <param name="sourceConnectionString"> Connection string to the database.</param>
        /// <returns>The ODS version of database.</returns>
        public Version GetDatabaseInfoDatabaseInformation(string sourceConnectionString)
        {
            using (var connection = new FbConnection(sourceConnectionString))
            {
                try
                {
                    Log.Info("Opening connection to {0}", connection.Database);
                    connection.Open();
                    Log.Info("Connection opened");
                }
                catch (FbException exception)
                {
                    Log.Warn("Could not open database connection: {0}", exception);
                    // Open failures are wrapped in DatabaseConnectException, unlike the other
                    // methods here, so the caller cannot carry on without the database
                    // information.
                    throw new DatabaseConnectException("Could not open database connection.", exception);
                }

                FbDatabaseInfo fbdbInfo = new FbDatabaseInfo(connection);
                LogDatabaseContent(fbdbInfo);

                // The returned version is the on-disk structure version, not the server version.
                return new Version(fbdbInfo.OdsVersion, fbdbInfo.OdsMinorVersion);
            }
        }

        /// <summary>
        /// Resets the server shutdown status on given database.
        /// </summary>
        /// <param name="connectionString">Connection string to the database.</param>
        public void ResetServerShutdownStatus(string connectionString)
        {
            try
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    using (FbTransaction transaction = connection.BeginTransaction())
                    {
                        // The counter is stored as the text '0'. Other DBVALUE rows such as the
                        // caller counters are written as numbers.
                        using (var cmd = new FbCommand("UPDATE APPSETTINGS SET DBVALUE='0' WHERE DBKEY ='NoOfUnexpectedServerShutdowns'", connection, transaction))
                        { 
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (FbException exception)
            {
                // Only the message is logged, and the failure does not stop maintenance.
                Log.Warn("Reset of server shutdown status failed: {0}", exception.Message);
                // Not important to abort the maintenance, so catching is enough. 
            }
        }

        /// <summary>
        /// Increases maintenance origin counter row in APPSETTINGS table.
        /// </summary>
        /// <param name="connectionString">Connection string to the database.</param>
        /// <param name="callOrigin">The orgin of maintenance call</param>
        public void IncreaseMaintenanceCallerCounters(string connectionString, MaintenanceCaller callOrigin)
        {
            // This is called outside the try block, so an unknown caller throws ArgumentException
            // instead of being logged and ignored.
            Caller origin = GetCallerNameAndID(callOrigin);

            try
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    using (FbTransaction transaction = connection.BeginTransaction())
                    {
                        // The existence check and the counter read run inside the same transaction
                        // as the upsert. This way the value that is incremented is the one this
                        // transaction sees.
                        using (var cmd = new FbCommand(GetUpsertSql(CallerCounterExistCheck(origin.Name, connection, transaction), origin.Name, connection, transaction, origin.SettingId), connection, transaction))
                        {
                            cmd.Parameters.AddWithValue("@dbKey", origin.Name);
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (FbException exception)
            {
                // Any FbException here means the counter is left unchanged, because the
                // transaction is disposed without a commit.
                Log.Error("Update of maintenance origin counter failed: {0}", exception);
                // Not important to abort the maintenance, so catching is enough. 
            }
        }

        /// <summary>
        /// Closes and clears the pools of FirebirdSQL database.
        /// </summary>
        /// <param name="connectionString">Connection string to the database.</param>
        public void Close(string connectionString)
        {
            try
            {
                // Pools are cleared before the shutdown so that pooled connections from this
                // process do not keep the database attached.
                FbConnection.ClearAllPools();
                var dbService = new FbConfiguration(connectionString);
                // A forced shutdown with a timeout of 0 disconnects every attachment at once
                // rather than waiting for them to finish.
                dbService.DatabaseShutdown(FbShutdownMode.Forced, 0);
            }
            catch (FbException e)
            {
                Log.Warn("Failed to close database: {0}", e.Message);
            }
        }

        /// <summary>
        /// Removes all invalid firmware entries.
        /// </summary>
        /// <param name="connectionString">Connection string to the database.</param>
        /// <param name="partialResult"> Gets progress of execution. </param>
        /// <returns>True if invalid firmware entries were successfully removed; otherwise, false.</returns>
        public bool RemoveInvalidCameraModelFirmwares(string connectionString, Telvonex.Core.Threading.IPartialResult<MaintenanceProgress> partialResult)
        {
            try
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    using (FbTransaction transaction = connection.BeginTransaction())
                    {
                        // First verify that there are such camera models we'll remove, and export to the log.
                        using (var cmd = new FbCommand("SELECT COUNT(*) FROM FIRMWARE_CAMERAMODELFIRMWARE WHERE CAMERAMODEL is NULL", connection, transaction))
                        {
                            int invalidCount = Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);

                            if (invalidCount == 0)
                            {
                                Log.Info("Found no invalid entries in the FIRMWARE_CAMERAMODELFIRMWARE table");
                                // An empty table or no NULL rows counts as success. Nothing is
                                // deleted and no progress is reported.
                                return true;
                            }

                            Log.Info("Found {0} invalid entries in the FIRMWARE_CAMERAMODELFIRMWARE table", invalidCount);
                            var msg = string.Format(CultureInfo.InvariantCulture, "\tFound {0} invalid firmware entries", invalidCount);
                            // Progress is reported before the delete, so a listener can see this
                            // step even when the delete or the commit then fails.
                            partialResult.Report(new MaintenanceProgress(MaintenanceProgressStep.InvalidFirmwareEntriesFound, msg));
                        }

                        // Then delete invalid firmware entries and go on with maintenance.
                        using (var cmd = new FbCommand("DELETE FROM FIRMWARE_CAMERAMODELFIRMWARE WHERE CAMERAMODEL is NULL", connection, transaction))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                        Log.Info("Invalid firmware entries removed.");
                        return true;
                    }
                }
            }
            catch (FbException e)
            {
                Log.Warn("Failed to remove invalid firmware entries: {0}", e.Message);
                return false;
            }
        }

        private static void LogDatabaseContent(FbDatabaseInfo fbdbInfo)
        {
            string transactions;
            try
            {
                // Reading ActiveTransactions can throw. When it does, a fixed text is logged
                // instead, so the rest of the statistics are still written.
                transactions = fbdbInfo.ActiveTransactions.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when(ex.IsNotFatal() )
            {
                transactions = "Transaction limit reached.";
            }
            
            Log.Info("Database content");
            Log.Info("  ODS version: {0}.{1}", fbdbInfo.OdsVersion, fbdbInfo.OdsMinorVersion);
            Log.Info("  Firebird Server version: {0}", fbdbInfo.ServerVersion);
            Log.Info("  Sweep interval: {0}", fbdbInfo.SweepInterval);
            Log.Info("  Page size: {0}", fbdbInfo.PageSize);
            Log.Info("  Number of pages: {0}", fbdbInfo.DatabaseSizeInPages);
            Log.Info("  Number of active transactions: {0}", transactions);
            Log.Info("  Number of the next transaction: {0}", fbdbInfo.NextTransaction);
            Log.Info("  Purge count: {0}", fbdbInfo.PurgeCount);
            Log.Info("  Number of page reads: {0}", fbdbInfo.Reads);
            Log.Info("  Number of page writes: {0}", fbdbInfo.Writes);
            Log.Info("  Backout count: {0}", fbdbInfo.BackoutCount);
            Log.Info("  Expunge count: {0}", fbdbInfo.ExpungeCount);
        }

        /// <summary>
        /// Gets name and setting id of the calling maintenance.
        /// </summary>
        /// <param name="callOrigin">Origin of ongoing DB maintenance .</param>
        /// <returns>Name and setting id of the caller.</returns>
        private static Caller GetCallerNameAndID(MaintenanceCaller callOrigin)
        {
            string callerName = string.Empty;
            int callerSettingId = 0;

            switch (callOrigin)
            {
                case MaintenanceCaller.AcsDatabaseMaintainer:
                    callerName = "AcsDatabaseMaintainerCounter";
                    callerSettingId = AcsDatabaseMaintainerSettingId;
                    break;
                case MaintenanceCaller.AcsSetup:
                    callerName = "AcsSetupCounter";
                    callerSettingId = AcsSetupSettingId;
                    break;
                case MaintenanceCaller.DatabaseMaintenanceService:
                    callerName = "DatabaseMaintenanceServiceCounter";
                    callerSettingId = DatabaseMaintenanceServiceSettingId;
                    break;
                // Any enum value without a case, including an undefined cast value, is rejected
                // rather than counted under a default key.
                default:
                    throw new ArgumentException("The calling maintenance toolhas incorrect origin identifier.");
            }

            var caller = new Caller
            {
                Name = callerName,
                SettingId = callerSettingId
            };

            return caller;
        }

        /// <summary>
        /// Gets upsert string to update maintenance origin counter in database.
        /// The counter name is passed as the @dbKey parameter.
        /// </summary>
        /// <param name="callerCounterExist">True if the counter already exist in database; otherwise, false.</param>
        /// <param name="callerName">Name of the maintenance origin counter.</param>
        /// <param name="connection">FirebirdSQL database connection.</param>
        /// <param name="transaction">FirebirdSQL database transaction.</param>
        /// <param name="callerSettingId">Setting id in AppSettings table that is reserved for database origin counters.</param>
        /// <returns> Upsert string.</returns>
        private static string GetUpsertSql(bool callerCounterExist, string callerName, FbConnection connection, FbTransaction transaction, int callerSettingId)
        {
            // Exactly one branch always assigns the query, so the initial empty string is never
            // returned.
            string databaseQuery = string.Empty;
                  
            if (callerCounterExist)
            {
                int callerCurrentCounter = CounterValue(callerName, connection, transaction);
                int callerNewCounter = callerCurrentCounter + 1;
                // The new value is computed in C# and written as a literal, so the increment is
                // only as current as the read in CounterValue. Only the key is passed as a
                // parameter.
                databaseQuery = "UPDATE APPSETTINGS SET DBVALUE = " + callerNewCounter + " WHERE DBKEY = @dbKey";
            }
            else
            {
                // A first call creates the row with the caller's reserved setting id and a value
                // of 1, so the count starts at one rather than zero.
                databaseQuery = "INSERT INTO APPSETTINGS (SETTING_ID, VERSION, DBKEY, DBVALUE, LASTSAVED, CREATEDTIME) values (" + callerSettingId + ", 1, @dbKey, 1, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP)";
            }

            return databaseQuery;
        }

        /// <summary>
        /// Reads the current database maintenance counter value from database.
        /// </summary>
        /// <param name="callerName"> The name of maintenance caller.</param>
        /// <param name="connection"> FirebirdSQL database connection.</param>
        /// <param name="transaction"> FirebirdSQL database transaction.</param>
        /// <returns>Value of callers DB maintenance counter.</returns>
        private static int CounterValue(string callerName, FbConnection connection, FbTransaction transaction)
        {
            int counterValue = 0;
            using (var cmd = new FbCommand("SELECT DBVALUE FROM APPSETTINGS WHERE DBKEY = @dbKey", connection, transaction))
            {
                cmd.Parameters.AddWithValue("@dbKey", callerName);
                // Convert.ToInt32 turns a DBNull result, which means no matching row, into 0. Here
                // it is only reached after CallerCounterExistCheck has found the key.
                counterValue = Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
            }

            return counterValue;
        }

        /// <summary>
        /// Checks existence of maintenance counter in database.
        /// </summary>
        /// <param name="callerName">Name of maintenance caller.</param>
        /// <param name="connection">FirebirdSQL database connection.</param>
        /// <param name="transaction">FirebirdSQL database transaction.</param>
        /// <returns>True if counter already exist; otherwise, false.</returns>
        private static bool CallerCounterExistCheck(string callerName, FbConnection connection, FbTransaction transaction)
        {
            using (var cmd = new FbCommand("SELECT COUNT(*) FROM APPSETTINGS WHERE DBKEY = @dbKey", connection, transaction))
            {
                cmd.Parameters.AddWithValue("@dbKey", callerName);
                int result = Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
                // Any count above zero is treated as existing. Duplicate keys are not told apart
                // from a single key.
                return result > 0;
            }
        }
    }
}
