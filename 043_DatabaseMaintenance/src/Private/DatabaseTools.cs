/*
 * Reads and repairs maintenance bookkeeping in a Firebird database and picks how to connect to it.
 * Connection strings are built for an embedded server from a client library found next to the
 * assembly. A file is tried with the Firebird 2 library first and then the Firebird 3 library.
 * Most reads and writes of settings go through SQL built by the app-settings SQL factory and run
 * by the database service, sometimes inside one transaction. Many methods log Firebird failures
 * and return normally instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using DatabaseMaintenance.Exceptions;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;
using Path = System.IO.Path;
using File = System.IO.File;
using FileNotFoundException = System.IO.FileNotFoundException;
using NotSupportedException = System.NotSupportedException;

namespace DatabaseMaintenance.Private
{
    internal class DatabaseTools : IDatabaseTools
    {
        /// <summary>
        /// ClearServerIdAsync refuses databases whose DBVersion value is below this.
        /// </summary>
        private const int MinimumDatabaseVersionServerId = 101;
        private const int LatestMainVersion = 387;
        private const int LatestLogVersion = 5;
        private const int LatestRecordingVersion = 23;
        private const string DbVersionKey = "DBVersion";

        /// <summary>
        /// Version reported, and written back, when the DBVersion setting is missing or not an
        /// integer. The indexer throws for any source not listed here.
        /// </summary>
        private static readonly IDictionary<DatabaseSource, int> LatestVersion = new Dictionary<DatabaseSource, int>
        {
            { DatabaseSource.Main, LatestMainVersion },
            { DatabaseSource.Logs, LatestLogVersion },
            { DatabaseSource.Recordings, LatestRecordingVersion }
        };

        private readonly IDatabaseService databaseService;
        private readonly IAppSettingsSqlFactory appSettingsSqlFactory;
        /// <summary>
        /// Client library paths are resolved against this directory. AppContext.BaseDirectory is
        /// used when GetDirectoryName returns null.
        /// </summary>
        private readonly string locations = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ??
                                            AppContext.BaseDirectory;

        public DatabaseTools(IDatabaseService databaseService, IAppSettingsSqlFactory appSettingsSqlFactory)
        {
            this.databaseService = databaseService;
            this.appSettingsSqlFactory = appSettingsSqlFactory;
        }

        /// <summary>
        /// Converts bytes to GiB, scales by 1.5, rounds up, then multiplies by 10. For example, 2
        /// GiB gives 3.0 and then 30, while 1.5 GiB gives 2.25, which rounds up to 3 and gives 30.
        /// A size of 0 gives 0.
        /// </summary>
        public double EstimateMaxMaintenanceTime(long databaseSize)
        {
            return Math.Ceiling(databaseSize / 1073741824d * 15 / 10) * 10;
        }

        public string GetConnectionString(string databaseFilePath)
        {
            // Every call opens test connections, so it fails with DatabaseConnectException when
            // neither library can open the file.
            return SelectSuitableConnectionString(databaseFilePath);
        }

        public Version GetOdsVersion(string connectionString)
        {
            using var connection = new FbConnection(connectionString);
            try
            {
                Log.Info("Opening connection to {0}", connection.Database);
                // The using declaration disposes the connection after the return or the throw.
                // Only FbException is wrapped into DatabaseConnectException.
                connection.Open();
                Log.Info("Connection opened");
                var database = new FbDatabaseInfo(connection);
                return new Version(database.OdsVersion, database.OdsMinorVersion);
            }
            catch (FbException ex)
            {
                Log.Warn("Could not open database connection: {0}", ex);
                throw new DatabaseConnectException("Could not open database connection.", ex);
            }
        }

        public async Task LogDatabaseInformationAsync(string connectionString)
        {
            try
            {
                using var connection = new FbConnection(connectionString);
                Log.Info("Opening connection to {0}", connection.Database);
                await connection.OpenAsync();
                Log.Info("Connection opened");
                await LogDatabaseContentAsync(connection);
            }
            catch (FbException ex)
            {
                Log.Warn("Could not open database connection: {0}", ex);
                throw new DatabaseConnectException("Could not open database connection.", ex);
            }
        }

        public async Task ResetServerShutdownStatusAsync(string connectionString)
        {
            try
            {
                // The value is passed with its SQL quotes already included. Only FbException is
                // caught, so that failure is logged and swallowed, while others propagate.
                var setCounterToZero = await appSettingsSqlFactory.With(connectionString)
                    .GetUpdateSqlAsync("NoOfUnexpectedServerShutdowns", "'0'");

                await databaseService.ExecuteNonQueryAsync(connectionString, setCounterToZero);
            }
            catch (FbException ex)
            {
                Log.Warn("Reset of server shutdown status failed: {0}", ex.Message);
            }
        }

        public async Task IncreaseMaintenanceCallerCountersAsync(string connectionString,
            MaintenanceCaller callerOrigin)
        {
            // Runs before the try block, so an unknown caller's ArgumentException reaches the
            // caller.
            var caller = GetCallerNameAndId(callerOrigin);

            try
            {
                // The existence check, the read and the write share one transaction, so the
                // increment is based on the value read inside it. The callback commits explicitly.
                await databaseService.TransactionAsync(connectionString, async transaction =>
                {
                    var getCounterSql = await appSettingsSqlFactory.With(transaction)
                        .GetSelectCountSqlAsync(caller.Name);
                    // A row count above zero decides between the update path and the insert path
                    // in GetUpsertSqlAsync.
                    var callerExist = await databaseService.ExecuteScalarAsync<long>(transaction, getCounterSql) > 0;

                    var upsertSql = await GetUpsertSqlAsync(callerExist, caller.Name, transaction);

                    await databaseService.ExecuteNonQueryAsync(transaction, upsertSql);

                    transaction.Commit();
                });
            }
            catch (FbException ex)
            {
                Log.Error("Update of maintenance origin counter failed: {0}", ex);
            }
        }

        public async Task ClearServerIdAsync(string databaseFilePath, DatabaseSource databaseSource)
        {
            // Building the connection string already opens the file, so connection failures
            // surface before the existence check.
            var sourceConnectionString = GetConnectionString(databaseFilePath);

            if (!File.Exists(databaseFilePath))
            {
                throw new FileNotFoundException("The database file can not be found.", databaseFilePath);
            }

            // A missing or unparsable DBVersion makes GetDbVersionAsync return the source's latest
            // version. For Logs that value is 5, which is below 101, so this throws.
            if (await GetDbVersionAsync(sourceConnectionString, databaseSource) < MinimumDatabaseVersionServerId)
            {
                throw new NotSupportedException("The database version is not supported.");
            }

            string newValue = "''";
            var resetServerIdSql = await appSettingsSqlFactory.With(sourceConnectionString)
                .GetUpdateSqlAsync("ServerGUID", newValue);

            await databaseService.ExecuteNonQueryAsync(sourceConnectionString, resetServerIdSql);
        }

        public void Close(string connectionString)
        {
            try
            {
                // Pools are cleared before the forced shutdown so no pooled connection is left
                // attached. The shutdown uses a 10-second wait.
                FbConnection.ClearAllPools();
                var firebirdConfiguration = new FbConfiguration(connectionString);
                firebirdConfiguration.DatabaseShutdown(FbShutdownMode.Forced, 10);

                Log.Debug("Closed database connection");
            }
            catch (FbException ex)
            {
                Log.Info("Failed to close database: {0}", ex.Message);
            }
        }

        public async Task<int> GetDbVersionAsync(string connectionString, DatabaseSource databaseSource)
        {
            var getVersion = await appSettingsSqlFactory.With(connectionString).GetSelectSqlAsync(DbVersionKey);

            // A null or non-numeric scalar both fail TryParse and fall into the repair path.
            if (!int.TryParse(await databaseService.ExecuteScalarAsync<string>(connectionString, getVersion), out var version))
            {
                try
                {
                    Log.Warn($"App settings key '{DbVersionKey}' was not found in '{databaseSource}' database");
                    Log.Info($"Restoring '{DbVersionKey}' for '{databaseSource}' database, new value will be {LatestVersion[databaseSource]}");

                    var insertNewVersionSql = await appSettingsSqlFactory.With(connectionString)
                        .GetInsertSqlAsync(DbVersionKey, LatestVersion[databaseSource].ToString(CultureInfo.InvariantCulture));

                    await databaseService.ExecuteNonQueryAsync(connectionString, insertNewVersionSql);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Restoring '{DbVersionKey}' for '{databaseSource}' database failed: " + ex);
                }
                finally
                {
                    // Runs whether or not the insert succeeded, so the caller always receives the
                    // latest version for the source after a failed parse.
                    version = LatestVersion[databaseSource];
                }
            }

            return version;
        }

        public string GetLatestFirebirdConnectionString(string databaseFilePath)
        {
            // Uses the latest installation's library directly, without the Firebird 2 then
            // Firebird 3 probing done by GetConnectionString.
            return GetFirebirdConnectionString(databaseFilePath,
                FirebirdServerInstallations.GetLatestFirebirdServerInstallation().ClientLibraryPath);
        }

        public async Task<bool> IsDatabaseWritableAsync(string databaseFilePath)
        {
            try
            {
                var connectionString = GetLatestFirebirdConnectionString(databaseFilePath);

                var read_only = await databaseService.ExecuteScalarAsync<short>(connectionString,
                    FormattableStringFactory.Create("SELECT MON$READ_ONLY FROM MON$DATABASE"));

                var shutdown_mode = await databaseService.ExecuteScalarAsync<short>(connectionString,
                    FormattableStringFactory.Create("SELECT MON$SHUTDOWN_MODE FROM MON$DATABASE"));

                // The database counts as writable only when both monitoring flags are 0. Any
                // non-fatal failure, including a connection failure, yields false.
                return read_only == 0 && shutdown_mode == 0;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Could not determine if database is writable: {0}", ex);
                return false;
            }
        }

        private async Task LogDatabaseContentAsync(FbConnection fbConnection)
        {
            var fbDatabaseInfo = new FbDatabaseInfo(fbConnection);

            string activeTransactionInfo;

            try
            {
                // The read of active transactions can throw. The placeholder text lets the
                // remaining statistics still be logged.
                activeTransactionInfo = fbDatabaseInfo.ActiveTransactions.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                activeTransactionInfo = "Transaction limit reached.";
            }

            Log.Info("Database content");
            Log.Info("  ODS version: {0}.{1}", fbDatabaseInfo.OdsVersion, fbDatabaseInfo.OdsMinorVersion);
            Log.Info("  Firebird Server version: {0}", fbDatabaseInfo.ServerVersion);
            Log.Info("  Sweep interval: {0}", fbDatabaseInfo.SweepInterval);
            Log.Info("  Page size: {0}", fbDatabaseInfo.PageSize);
            Log.Info("  Number of pages: {0}", fbDatabaseInfo.DatabaseSizeInPages);
            Log.Info("  Number of active transactions: {0}", activeTransactionInfo);
            Log.Info("  Number of the next transaction: {0}", fbDatabaseInfo.NextTransaction);
            Log.Info("  Purge count: {0}", fbDatabaseInfo.PurgeCount);
            Log.Info("  Number of page reads: {0}", fbDatabaseInfo.Reads);
            Log.Info("  Number of page writes: {0}", fbDatabaseInfo.Writes);
            Log.Info("  Backout count: {0}", fbDatabaseInfo.BackoutCount);
            Log.Info("  Expunge count: {0}", fbDatabaseInfo.ExpungeCount);

            // Every exception from the row counting is caught and logged at info level, so logging
            // database content never fails because of the counts.
            try
            {
                await LogTableRowCountsAsync(fbConnection.ConnectionString);
            }
            catch (Exception ex)
            {
                Log.Info($"Unable to log table row counts: {ex}");
            }
        }

        private async Task LogTableRowCountsAsync(string connectionString)
        {
            // Selects non-system relations of type 0. Names are trimmed because the system column
            // is a fixed-width CHAR padded with spaces.
            var tableNames = await databaseService.ExecuteReaderAsync(connectionString, async reader =>
            {
                var tables = new List<string>();

                while (await reader.ReadAsync())
                {
                    tables.Add(reader.GetString(0).Trim());
                }

                return tables;
            }, FormattableStringFactory.Create("SELECT RDB$RELATION_NAME table_name"),
               FormattableStringFactory.Create("FROM RDB$RELATIONS"),
               FormattableStringFactory.Create("WHERE COALESCE(RDB$SYSTEM_FLAG, 0) = 0 AND RDB$RELATION_TYPE = 0"));

            // The two branches differ only in the scalar type requested for COUNT(*), long when
            // the connection uses Firebird 3 and int otherwise.
            var getTableCounts = databaseService.IsUsingFirebird3(connectionString)
                ? tableNames.Select<string, Task<(string TableName, long RowCount)>>(async tableName =>
                {
                    var numberOfRows = await databaseService.ExecuteScalarAsync<long>(connectionString,
                        $"SELECT COUNT(*) FROM \"{tableName}\"");

                    return (tableName, numberOfRows);
                })
                : tableNames.Select<string, Task<(string TableName, long RowCount)>>(async tableName =>
                {
                    var numberOfRows = await databaseService.ExecuteScalarAsync<int>(connectionString,
                        $"SELECT COUNT(*) FROM \"{tableName}\"");

                    return (tableName, numberOfRows);
                });

            // Select is lazy, so each count query starts only when foreach reaches it and is
            // awaited before the next starts. Tables are therefore counted one at a time, in the
            // order returned.
            foreach (var tableRowCount in getTableCounts)
            {
                var (tableName, numberOfRows) = await tableRowCount;
                Log.Info($" Table '{tableName}' row count: {numberOfRows}");
            }
        }

        /// <summary>
        /// Holds only the settings key under which a caller's counter is stored.
        /// </summary>
        private struct Caller
        {
            public string Name;
        }

        /// <summary>
        /// Maps each of the three known callers to its own settings key. Any other enum value
        /// throws ArgumentException.
        /// </summary>
        private static Caller GetCallerNameAndId(MaintenanceCaller callerOrigin)
        {
            string callerName;

            switch (callerOrigin)
            {
                case MaintenanceCaller.StandaloneDatabaseMaintainer:
                    callerName = "AcsDatabaseMaintainerCounter";
                    break;
                case MaintenanceCaller.AcsSetup:
                    callerName = "AcsSetupCounter";
                    break;
                case MaintenanceCaller.AcsServiceControl:
                    callerName = "DatabaseMaintenanceServiceCounter";
                    break;
                default:
                    throw new ArgumentException("The calling maintenance tool has incorrect origin identifier.");
            }

            return new Caller { Name = callerName };
        }


        /// <summary>
        /// An existing counter is read as text and parsed with the invariant culture, then written
        /// back incremented, so "4" becomes "5". Convert.ToInt32 turns a null value into 0, giving
        /// 1. Non-numeric text throws FormatException, which is not an FbException and so is not
        /// caught by the caller. A missing key is inserted as "1".
        /// </summary>
        private async Task<FormattableString> GetUpsertSqlAsync(bool callerExist, string callerName,
            FbTransaction transaction)
        {
            if (callerExist)
            {
                var getCounterSql = await appSettingsSqlFactory.With(transaction).GetSelectSqlAsync(callerName);
                int currentCounter = Convert.ToInt32(await databaseService.ExecuteScalarAsync<string>(transaction, getCounterSql), CultureInfo.InvariantCulture);

                return await appSettingsSqlFactory.With(transaction).GetUpdateSqlAsync(callerName,
                    FormattableString.Invariant($"{currentCounter + 1}"));
            }

            return await appSettingsSqlFactory.With(transaction).GetInsertSqlAsync(callerName, "1");
        }

        private string SelectSuitableConnectionString(string databaseFilePath)
        {
            var firebird2ConnectionString =
                GetFirebirdConnectionString(databaseFilePath,
                    FirebirdServerInstallations.GetFirebirdServerTwoInstallation().ClientLibraryPath);
            var firebird3ConnectionString =
                GetFirebirdConnectionString(databaseFilePath,
                    FirebirdServerInstallations.GetFirebirdServerThreeInstallation().ClientLibraryPath);

            // Firebird 2 is tried first and its failure is logged only at debug level, since
            // falling through to Firebird 3 is expected. A Firebird 3 failure logs a warning
            // before the exception is thrown.
            if (TryOpenDatabaseUsing(firebird2ConnectionString, logWarningOnError: false))
            {
                Log.Info("Selected Firebird 2 connection string for {0}", databaseFilePath);
                return firebird2ConnectionString;
            }

            if (TryOpenDatabaseUsing(firebird3ConnectionString))
            {
                Log.Info("Selected Firebird 3 connection string for {0}", databaseFilePath);
                return firebird3ConnectionString;
            }

            throw new DatabaseConnectException(
                string.Format(CultureInfo.InvariantCulture, "Cannot find suitable connection string for {0}",
                    databaseFilePath), null);
        }

        /// <summary>
        /// Opens and immediately closes a connection as a probe. Firebird errors include the
        /// database name in the log. Other non-fatal exceptions are logged as they are, and
        /// exceptions failing IsNotFatal propagate.
        /// </summary>
        private static bool TryOpenDatabaseUsing(string connectionString, bool logWarningOnError = true)
        {
            using var connection = new FbConnection(connectionString);
            try
            {
                connection.Open();
                connection.Close();
                return true;
            }
            catch (FbException ex)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed to connect to {0}: " + ex,
                    connection.Database);
                if (logWarningOnError)
                {
                    Log.Warn(message);
                }
                else
                {
                    Log.Debug(message);
                }

                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                if (logWarningOnError)
                {
                    Log.Warn(ex);
                }
                else
                {
                    Log.Debug(ex);
                }

                return false;
            }
        }

        /// <summary>
        /// Builds an embedded-server string with UTF8, dialect 3, pooling off and NoGarbageCollect
        /// set. Path.Combine returns the library path unchanged when it is already rooted.
        /// </summary>
        private string GetFirebirdConnectionString(string databaseFilePath, string firebirdClientLibraryPath)
        {
            var fbConnectionStringBuilder = new FbConnectionStringBuilder
            {
                Database = databaseFilePath,
                ServerType = FbServerType.Embedded,
                UserID = "SYSDBA",
                Password = "masterkey",
                Charset = "UTF8",
                Dialect = 3,
                Pooling = false,
                NoGarbageCollect = true,
                ClientLibrary = Path.Combine(locations, firebirdClientLibraryPath)
            };

            return fbConnectionStringBuilder.ConnectionString;
        }
    }
}
