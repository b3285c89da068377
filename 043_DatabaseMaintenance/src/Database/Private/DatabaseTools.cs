/*
 * Provides maintenance helpers for an embedded Firebird database: building a connection string,
 * reading and logging the on-disk structure version, resetting a shutdown counter setting, purging
 * orphaned firmware rows, forcing a shutdown, and estimating maintenance time from file size. No
 * state is kept between calls, and each method that touches the database opens its own short-lived
 * connection from the string passed in. Most Firebird failures are logged as warnings and
 * absorbed. The exception is a failed open in the version query, which is rethrown as
 * DatabaseConnectException.
 */
using System;
using System.Globalization;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using DatabaseMaintenance.Exceptions;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;

namespace DatabaseMaintenance.Database.Private
{
    public class DatabaseTools : IDatabaseTools
    {
        /// <summary>
        /// Converts bytes to GiB, since 1073741824 is 2^30. It scales that by 5 for the lower
        /// bound, rounded down to a multiple of 10, and by 15 for the upper bound, rounded up to a
        /// multiple of 10. For 3 GiB, min is 15 and floors to 10, while max is 45 and ceils to 50,
        /// giving (10, 50). For 0.5 GiB the result is (0, 10), and a size of zero yields (0, 0).
        /// </summary>
        public Tuple<double, double> EstimateMaintenanceTime(long databaseSize)
        {
            double sizeInGB = (databaseSize / 1073741824.0);
            
            double min = (sizeInGB * 5);
            min = Math.Floor(min / 10) * 10;

            double max = (sizeInGB * 15);
            max = Math.Ceiling(max / 10) * 10;

            return Tuple.Create(min, max);
        }

        /// <summary>
        /// Builds an embedded-server connection string with UTF8 and dialect 3. Pooling is turned
        /// off so that disposing a connection does not leave it parked in a pool.
        /// </summary>
        public string GetConnectionString(string databaseFileName)
        {
            var cs = new FbConnectionStringBuilder
            {
                Database = databaseFileName,
                ServerType = FbServerType.Embedded,
                UserID = "SYSDBA",
                Password = "masterkey",
                Charset = "UTF8",
                Dialect = 3,
                Pooling = false
            };
            return cs.ConnectionString;
        }

        /// <summary>
        /// Returns the on-disk structure version as Version(major, minor) after logging the
        /// database statistics. Only an FbException from Open is wrapped. Errors while reading the
        /// info propagate unchanged.
        /// </summary>
        public Version GetDatabaseInfoDatabaseInformation(string sourceConnectionString)
        {
            using (var conn = new FbConnection(sourceConnectionString))
            {
                try
                {
                    Log.Info("Opening connection to {0}", conn.Database);
                    conn.Open();
                    Log.Info("Connection opened");
                }
                catch (FbException fbException)
                {
                    Log.Warn("Could not open database connection: {0}", fbException);
                    // The original Firebird exception is kept as the inner exception so callers
                    // can inspect the error code.
                    throw new DatabaseConnectException("Could not open database connection.", fbException);
                }

                // The info object queries through the still-open connection, so it must be used
                // before the using block disposes it.
                var fbdbInfo = new FbDatabaseInfo(conn);
                LogDatabaseContent(fbdbInfo);
                return new Version(fbdbInfo.OdsVersion, fbdbInfo.OdsMinorVersion);
            }
        }

        /// <summary>
        /// Sets the NoOfUnexpectedServerShutdowns setting to '0' inside one transaction. If no such
        /// row exists, the update changes nothing and raises no error. Only FbException is
        /// absorbed.
        /// </summary>
        public void ResetServerShutdownStatus(string connectionString)
        {
            try
            {
                using (var conn = new FbConnection(connectionString))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = new FbCommand("UPDATE APPSETTINGS SET DBVALUE='0' WHERE DBKEY ='NoOfUnexpectedServerShutdowns'", conn, trans))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // The update only persists once Commit runs; otherwise the transaction is
                        // discarded when disposed.
                        trans.Commit();
                    }
                }
            }
            catch (FbException fbe)
            {
                Log.Warn("Reset of server shutdown status failed: {0}", fbe.Message);
            }
        }

        public void Close(string connectionString)
        {
            try
            {
                // if we manage to get free pooled connections first, reuse them
                // otherwise we will get a FbException 335544856 ("Shutdown in progress")
                FbConnection.ClearAllPools();

                // The services API reuses the same connection string. Forced mode with a zero wait
                // does not wait for other attachments to finish on their own.
                var fbConfiguration = new FbConfiguration(connectionString);
                fbConfiguration.DatabaseShutdown(FbShutdownMode.Forced, 0);
            }
            catch (FbException fbe)
            {
                Log.Warn("Failed to close database: {0}", fbe.Message);
            }
        }

        /// <summary>
        /// Counts firmware rows without a camera model and deletes them in the same transaction. It
        /// returns true when there was nothing to delete or the delete committed, and false on an
        /// FbException.
        /// </summary>
        public bool RemoveInvalidCameraModelFirmwares(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            try
            {
                using (var conn = new FbConnection(connectionString))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = new FbCommand("SELECT COUNT(*) FROM FIRMWARE_CAMERAMODELFIRMWARE WHERE CAMERAMODEL is NULL", conn, trans))
                        {
                            // The scalar is converted with the invariant culture so the count does
                            // not depend on the machine locale.
                            var invCount = Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);

                            if (invCount == 0)
                            {
                                Log.Info("Found no invalid entries in the FIRMWARE_CAMERAMODELFIRMWARE table");
                                // Returning here disposes the transaction without a commit, which
                                // loses nothing because only a read was done.
                                return true;
                            }

                            Log.Info("Found {0} invalid entries in the FIRMWARE_CAMERAMODELFIRMWARE table", invCount);
                            var content = string.Format(CultureInfo.InvariantCulture, "\tFound {0} invalid firmware entries", invCount);
                            // Progress is reported only when invalid rows exist.
                            partialResult.Report(new MaintenanceProgress(MaintenanceProgressStep.InvalidFirmwareEntriesFound, content));
                        }

                        // Uses the same filter as the count so the deleted rows are the ones just
                        // reported.
                        using (var cmd = new FbCommand("DELETE FROM FIRMWARE_CAMERAMODELFIRMWARE WHERE CAMERAMODEL is NULL", conn, trans))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        trans.Commit();
                        Log.Info("Invalid firmware entries removed.");
                        return true;
                    }
                }
            }
            catch (FbException fbe)
            {
                Log.Warn("Failed to remove invalid firmware entries: {0}", fbe.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the database statistics to the log. ActiveTransactions is the only read guarded
        /// against failure, and an error from any other property propagates to the caller.
        /// </summary>
        private static void LogDatabaseContent(FbDatabaseInfo fbdbInfo)
        {
            string activeTransactions;
            try
            {
                // The next instruction might (rarely) fail with the following exception when there are too many transactions 
                // in the database file:
                //    FirebirdSql.Data.FirebirdClient.FbException Invalid request BLR at offset xxx
                //    -primitive data type needed
                //    -internal gds software consistency check (invalid_blr (197), file: jrd.cpp line: 7023)

                activeTransactions = fbdbInfo.ActiveTransactions.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Exact reason for unexpected failure if not known
                // Don't use this property anyway since intended/defined behavior is that ActiveTransactions is invalid when Transactions is true
                activeTransactions = "Transaction limit reached.";
            }

            Log.Info("Database content");
            Log.Info("  ODS version: {0}.{1}", fbdbInfo.OdsVersion, fbdbInfo.OdsMinorVersion);
            Log.Info("  Firebird Server version: {0}", fbdbInfo.ServerVersion);
            Log.Info("  Sweep interval: {0}", fbdbInfo.SweepInterval);
            Log.Info("  Page size: {0}", fbdbInfo.PageSize);
            Log.Info("  Number of pages: {0}", fbdbInfo.DatabaseSizeInPages);
            Log.Info("  Number of active transactions: {0}", activeTransactions);
            Log.Info("  Number of the next transaction: {0}", fbdbInfo.NextTransaction);
            Log.Info("  Purge count: {0}", fbdbInfo.PurgeCount);
            Log.Info("  Number of page reads: {0}", fbdbInfo.Reads);
            Log.Info("  Number of page writes: {0}", fbdbInfo.Writes);
            Log.Info("  Backout count: {0}", fbdbInfo.BackoutCount);
            Log.Info("  Expunge count: {0}", fbdbInfo.ExpungeCount);
        }
    }
}
