/*
 * Removes orphaned child rows from five parent/child table pairs in a Firebird database and folds
 * the per-pair outcomes into one result code. CleanUpForeignKeysAsync runs the pairs one after
 * another, awaiting each before starting the next. Each pair is handed to CleanUpTable as a count
 * query and a delete query with the same WHERE clause. CleanUpTable counts the orphans and deletes
 * them in a single transaction on its own connection. The progress sink is shared by all pairs and
 * is only called when a pair has orphans to remove.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance.Database.Private
{
    public class ConstraintViolations : IConstraintViolations
    {
        /// <summary>
        /// The outcomes are ranked: any Failed wins, then any Repaired, then NoViolations only if
        /// every pair had none, and Failed otherwise. For example, NoViolations, Repaired,
        /// NoViolations, NoViolations, NoViolations gives Repaired, while a single Failed among
        /// four Repaired gives Failed. A failing pair does not stop the pairs after it from
        /// running.
        /// </summary>
        public async System.Threading.Tasks.Task<CleanUpForeignKeyResultCode> CleanUpForeignKeysAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            IList<CleanUpForeignKeyResultCode> results = new List<CleanUpForeignKeyResultCode>();
            Log.Info("Processing LOGKEYVALUE and LOGOBJECTS table");
            var countSql = "SELECT COUNT(*) FROM LOGKEYVALUE\r\n\t\t\t\tWHERE LOG_ID NOT IN (SELECT LOG_ID FROM LOGOBJECT)";
            var deleteSql = "DELETE FROM LOGKEYVALUE\r\n\t\t\t\tWHERE LOG_ID NOT IN (SELECT LOG_ID FROM LOGOBJECT)";
            results.Add(await LongRunningTask.Run(() => CleanUpTable(connectionString, countSql, deleteSql, partialResult)));

            Log.Info("Processing FILE_SEQ and RECORDING_SEQUENCE table");
            countSql = "SELECT COUNT(*) FROM FILE_SEQ\r\n\t\t\t\t\tWHERE SEQ_ID NOT IN (SELECT RECORDING_SEQUENCE_ID FROM RECORDING_SEQUENCE)";
            deleteSql = "DELETE FROM FILE_SEQ\r\n\t\t\t\t\tWHERE SEQ_ID NOT IN (SELECT RECORDING_SEQUENCE_ID FROM RECORDING_SEQUENCE)";
            results.Add(await LongRunningTask.Run(() => CleanUpTable(connectionString, countSql, deleteSql, partialResult)));

            Log.Info("Processing FILE_SEQ and RECORDING_FILE table");
            countSql = "SELECT COUNT(*) FROM FILE_SEQ\r\n\t\t\t\t\tWHERE FILE_ID NOT IN (SELECT RECORDING_FILE_ID FROM RECORDING_FILE)";
            deleteSql = "DELETE FROM FILE_SEQ\r\n\t\t\t\t\tWHERE FILE_ID NOT IN (SELECT RECORDING_FILE_ID FROM RECORDING_FILE)";
            results.Add(await LongRunningTask.Run(() => CleanUpTable(connectionString, countSql, deleteSql, partialResult)));

            Log.Info("Processing ALARMKEYVALUE and ALARM table");
            countSql = "SELECT COUNT(*) FROM ALARMKEYVALUE\r\n\t\t\t\t\tWHERE ALARM_ID NOT IN (SELECT ALARM_ID FROM ALARM)";
            deleteSql = "DELETE FROM ALARMKEYVALUE\r\n\t\t\t\t\tWHERE ALARM_ID NOT IN (SELECT ALARM_ID FROM ALARM)";
            results.Add(await LongRunningTask.Run(() => CleanUpTable(connectionString, countSql, deleteSql, partialResult)));

            Log.Info("Processing ALARMSEQUENCEIDS and ALARM table");
            countSql = "SELECT COUNT(*) FROM ALARMSEQUENCEIDS\r\n\t\t\t\t\tWHERE ID NOT IN (SELECT ALARM_ID FROM ALARM)";
            // The count and delete statements in each pair must keep the same WHERE condition, so
            // the number reported is the number of rows deleted.
            deleteSql = "DELETE FROM ALARMSEQUENCEIDS\r\n\t\t\t\t\tWHERE  ID NOT IN (SELECT ALARM_ID FROM ALARM)";
            results.Add(await LongRunningTask.Run(() => CleanUpTable(connectionString, countSql, deleteSql, partialResult)));

            if(results.Any(r => r.Equals(CleanUpForeignKeyResultCode.Failed)))
                return CleanUpForeignKeyResultCode.Failed;

            if (results.Any(r => r.Equals(CleanUpForeignKeyResultCode.Repaired)))
                return CleanUpForeignKeyResultCode.Repaired;

            if (results.All(r => r.Equals(CleanUpForeignKeyResultCode.NoViolations)))
                return CleanUpForeignKeyResultCode.NoViolations;

            return CleanUpForeignKeyResultCode.Failed;
        }

        /// <summary>
        /// Returns NoViolations when the count is zero and Repaired after the delete commits. Only
        /// FbException is turned into Failed, so any other exception reaches the caller.
        /// </summary>
        private static CleanUpForeignKeyResultCode CleanUpTable(string connectionString, string violationCountSql, string deleteViolationsSql, IPartialResult<MaintenanceProgress> partialResult)
        {
            try
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    // The count and the delete share this transaction, so the delete acts on the
                    // same database state that was counted.
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var command = new FbCommand(violationCountSql, connection, transaction))
                        {
                            // The scalar from COUNT(*) is converted with the invariant culture, so
                            // the result does not depend on the thread's locale.
                            var violations = Convert.ToInt32(command.ExecuteScalar(),CultureInfo.InvariantCulture);
                            if (violations == 0)
                            {
                                Log.Info("Found no violations of foreign key constraint");
                                // Returning here skips the commit, so the transaction is disposed
                                // without any change being written.
                                return CleanUpForeignKeyResultCode.NoViolations;
                            }
                            Log.Info("Found {0} violations of foreign key constraint", violations);

                            var progress = string.Format(CultureInfo.InvariantCulture, "\tFound {0} violations of foreign key constraint", violations);
                            partialResult.Report(new MaintenanceProgress(MaintenanceProgressStep.ForeignKeyViolationsFound, progress));
                        }

                        // The delete runs only after a non-zero count, and the changes become
                        // permanent only on the commit that follows.
                        using(var command = new FbCommand(deleteViolationsSql, connection, transaction)) { command.ExecuteNonQuery(); }
                        transaction.Commit();
                        Log.Info("Violations repaired.");
                        return CleanUpForeignKeyResultCode.Repaired;
                    }
                }
            }
            catch (FbException ex)
            {
                Log.Warn("Clean up in log key vale table failed: {0}", ex.Message);
                return CleanUpForeignKeyResultCode.Failed;
            }
        }

    }
}
