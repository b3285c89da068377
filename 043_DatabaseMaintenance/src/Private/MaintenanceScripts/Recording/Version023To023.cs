using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private.MaintenanceScripts.Recording
{
    /// <summary>
    /// Runs only at version 23 and switches the cascade rule back on for the
    /// RECORDING_FILE_EVENT_CATEGORY foreign key when it has been lost.
    /// </summary>
    internal class Version023To023 : IRecordingMaintenanceJob
    {
        /// <summary>
        /// This is the number of migrations in the ef migrations history table at the time of the fix implementation
        /// </summary>
        private const int NumberOfMigrationsInRecordingsDatabaseAtTheTimeOfFixImplementation = 27;
        private readonly Func<string, IEfStateService> efStateServiceProvider;
        private readonly IDatabaseService databaseService;

        public Version023To023(Func<string, IConnectionStringEfStateService> efStateServiceProvider,
            IDatabaseService databaseService)
        {
            this.efStateServiceProvider = efStateServiceProvider;
            this.databaseService = databaseService;
        }

        public string JobName => nameof(Version023To023);

        public int From => 23;
        public int To => 23;

        public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            Log.Info($"Executing maintenance job {JobName}: {MaintenanceProgressStep.FixingPotentialIssueCausedByPrimaryKeyCleanup}");
            partialResult.Report(MaintenanceProgressStep.FixingPotentialIssueCausedByPrimaryKeyCleanup);

            try
            {
                var efStateService = efStateServiceProvider(connectionString);
                // The fix applies only when the event-category migration exists and no later
                // migrations have been added; with more than 27 entries the schema may differ from
                // what the hard-coded DDL below expects.
                var conditionMetForFixToBeApplied =
                    await efStateService.HasMigrationAsync("20240819082043_AddRecordingFileEventCategory") &&
                    await efStateService.GetMigrationCountAsync() <= NumberOfMigrationsInRecordingsDatabaseAtTheTimeOfFixImplementation;

                Log.Info($"Condition met for fix to be applied: {conditionMetForFixToBeApplied}");

                // Both checks are read-only, so a database that does not match the conditions is
                // left untouched.
                if (conditionMetForFixToBeApplied)
                {
                    var foreignKeyHasIncorrectOnDeleteAction = await ForeignKeyHasIncorrectOnDeleteActionAsync(connectionString);

                    Log.Info($"Foreign key has incorrect OnDelete action: {foreignKeyHasIncorrectOnDeleteAction}");

                    if (foreignKeyHasIncorrectOnDeleteAction)
                    {
                        await FixForeignKeyAsync(connectionString);
                    }
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"An error occurred when fixing potential issue caused by primary key clean up in recording database. {e}");
            }

            partialResult.Report(MaintenanceProgressStep.FixingPotentialIssueCausedByPrimaryKeyCleanupCompleted);
        }

        /// <summary>
        /// Returns true only if a foreign key on RECORDING_FILE_EVENT_CATEGORY.RECORDING_FILE_ID
        /// exists with a delete rule other than CASCADE.
        /// </summary>
        private async Task<bool> ForeignKeyHasIncorrectOnDeleteActionAsync(string connectionString)
        {
            var affectedRows = await databaseService.ExecuteScalarAsync<int?>(
                connectionString,
                /* The names of constraints and indices has random characters at the end so their names must be retrieved
                   by values of other fields given that the names for these objects are the same across all similar databases */
                $"SELECT 1",
                $"FROM RDB$INDEX_SEGMENTS s",
                $"LEFT JOIN RDB$INDICES i ON i.RDB$INDEX_NAME = s.RDB$INDEX_NAME",
                $"LEFT JOIN RDB$RELATION_CONSTRAINTS rc ON rc.RDB$INDEX_NAME = s.RDB$INDEX_NAME",
                $"LEFT JOIN RDB$REF_CONSTRAINTS refc ON rc.RDB$CONSTRAINT_NAME = refc.RDB$CONSTRAINT_NAME",
                $"WHERE rc.RDB$CONSTRAINT_TYPE = 'FOREIGN KEY'",
                $"AND i.RDB$RELATION_NAME = 'RECORDING_FILE_EVENT_CATEGORY'",
                $"AND s.RDB$FIELD_NAME = 'RECORDING_FILE_ID'",
                $"AND refc.RDB$DELETE_RULE != 'CASCADE'"
            );

            // A null result, meaning no matching row, compares as false, so a missing constraint
            // counts as "no fix needed".
            return affectedRows > 0;
        }

        /// <summary>
        /// Drop and re-add run as two separate statements with no enclosing transaction; if the add
        /// fails, the constraint stays dropped.
        /// </summary>
        private async Task FixForeignKeyAsync(string connectionString)
        {
            /* This script should be made version-independent if it is needed for other fixes in the future.
               I. e. by using database metadata to find constraints, dropping constraints separately
               and creating constraint based on user table, referenced table and referenced column which this fix would need */

            Log.Debug($"Dropping foreign key: FK_D2E119E69F81D3DD62E805F73E3B RECORDING_FILE_EVENT_CATEGORY");
            // The constraint name is hard-coded, so this only works on databases where it carries
            // exactly this name.
            await databaseService.ExecuteNonQueryAsync(connectionString,
                $"ALTER TABLE RECORDING_FILE_EVENT_CATEGORY",
                $"DROP CONSTRAINT FK_D2E119E69F81D3DD62E805F73E3B"
            );

            Log.Debug("Adding foreign key: FK_D2E119E69F81D3DD62E805F73E3B RECORDING_FILE_EVENT_CATEGORY (RECORDING_FILE_ID) RECORDING_FILE (ID) ON DELETE CASCADE");
            await databaseService.ExecuteNonQueryAsync(connectionString,
                $"ALTER TABLE RECORDING_FILE_EVENT_CATEGORY",
                $"ADD CONSTRAINT FK_D2E119E69F81D3DD62E805F73E3B",
                $"FOREIGN KEY (RECORDING_FILE_ID)",
                $"REFERENCES RECORDING_FILE (ID)",
                $"ON DELETE CASCADE"
            );
        }
    }
}
