/*
 * Deletes child rows whose foreign key value has no match in the parent table. Both keys arrive as
 * table-qualified names and are split into a table and a column. A count and then a delete run
 * inside one transaction, and progress is reported only when violations exist.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Data.SqlTypes;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal class ConstraintsFixer : IConstraintsFixer
    {
        private readonly IDatabaseService databaseService;

        private static readonly char[] Separator = ['.'];

        public ConstraintsFixer(IDatabaseService databaseService)
        {
            this.databaseService = databaseService;
        }

        /// <inheritdoc />
        public async Task CleanUpTableAsync(string connectionString, string foreignKey, string primaryKey, IPartialResult<MaintenanceProgress> partialResult)
        {
            // Split stops at the first dot, so "ORDERS.CUSTOMER_ID" gives table ORDERS and column
            // CUSTOMER_ID. An argument with no dot yields one element, and index 1 throws.
            var childData = foreignKey.Split(Separator, 2);
            string childTable = childData[0];
            foreignKey = childData[1];
            var parentData = primaryKey.Split(Separator, 2);
            string parentTable = parentData[0];
            primaryKey = parentData[1];

            Log.Info($"Processing {childTable} and {parentTable} table");

            try
            {
                await databaseService.TransactionAsync(connectionString, async transaction =>
                {
                    // The count is cast to BIGINT so that it reads back as a long.
                    long violationsFound = await databaseService.ExecuteScalarAsync<long>(transaction, $"SELECT CAST (COUNT(*) AS BIGINT) FROM {childTable} WHERE {foreignKey} NOT IN", $"(SELECT {primaryKey} FROM {parentTable});");

                    // With no violations the method returns before any delete or commit.
                    if (violationsFound == 0L)
                    {
                        Log.Info($"Found no violations of foreign key constraint in {childTable}");
                        return;
                    }

                    Log.Info($"Found {violationsFound} violations of foreign key constraint");
                    string message = FormattableString.Invariant($"Found {violationsFound} violations of foreign key constraint in {childTable}");
                    partialResult.Report(MaintenanceProgressStep.ForeignKeyViolationsFound, message);

                    await databaseService.ExecuteNonQueryAsync(transaction, $"DELETE FROM {childTable} WHERE {foreignKey} NOT IN ", $"(SELECT {primaryKey} FROM {parentTable});");
                    // The commit runs only after the delete succeeds; an exception from the delete
                    // skips it.
                    transaction.Commit();
                    Log.Info($"Violations on {childTable} repaired.");
                });
            }
            catch (FbException ex)
            {
                // Only Firebird errors are wrapped, and other exceptions propagate unchanged. By
                // this point foreignKey holds only the column part.
                Log.Warn($"Clean up in {foreignKey} failed: {ex.Message}");
                throw new ConstraintCleanupException(FormattableString.Invariant($"Clean up in {foreignKey} failed."), ex);
            }
        }
    }
}
