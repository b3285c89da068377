using System;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private
{
    /// <summary>
    /// Removes rows whose primary key value repeats, keeping the row stored first (lowest
    /// RDB$DB_KEY) of each value. Table and column come from the jobs' constants.
    /// </summary>
    internal class DuplicateIdFixer : IDuplicateIdFixer
    {
        private readonly IDatabaseService databaseService;

        public DuplicateIdFixer(IDatabaseService databaseService)
        {
            this.databaseService = databaseService;
        }

        public async Task CleanUpTableAsync(string connectionString, string table, string primaryKeyColumn, IPartialResult<MaintenanceProgress> partialResult)
        {
            try
            {
                await databaseService.TransactionAsync(connectionString, async transaction =>
                {
                    long duplicates = await databaseService.ExecuteScalarAsync<long>(transaction,
                        $"SELECT CAST(COUNT(*) AS BIGINT) FROM {table} t WHERE EXISTS ",
                        $"(SELECT 1 FROM {table} t2 WHERE t2.{primaryKeyColumn} = t.{primaryKeyColumn} AND t2.RDB$DB_KEY < t.RDB$DB_KEY)");

                    if (duplicates == 0L)
                    {
                        Log.Info($"Found no duplicate {primaryKeyColumn} in {table}");
                        return;
                    }

                    partialResult.Report(MaintenanceProgressStep.PrimaryKeyViolationsFound, FormattableString.Invariant($"Found {duplicates} duplicate {primaryKeyColumn} in {table}"));

                    await databaseService.ExecuteNonQueryAsync(transaction,
                        $"DELETE FROM {table} t WHERE EXISTS ",
                        $"(SELECT 1 FROM {table} t2 WHERE t2.{primaryKeyColumn} = t.{primaryKeyColumn} AND t2.RDB$DB_KEY < t.RDB$DB_KEY)");
                    transaction.Commit();
                    Log.Info($"Removed {duplicates} duplicate {primaryKeyColumn} rows from {table}");
                });
            }
            catch (FbException ex)
            {
                Log.Warn($"Clean up of duplicate {primaryKeyColumn} in {table} failed: {ex.Message}");
                throw new ConstraintCleanupException(FormattableString.Invariant($"Clean up of duplicate {primaryKeyColumn} in {table} failed."), ex);
            }
        }
    }
}
