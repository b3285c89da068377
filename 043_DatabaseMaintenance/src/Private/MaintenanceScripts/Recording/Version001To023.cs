/*
 * Maintenance job for recording databases at versions 1 to 23. It has the duplicate-id fixer clean
 * RECORDING_FILE, and logs and reports a start step before doing so. The key column depends on
 * whether one named schema migration appears in the migration history. Unlike the logs jobs, this
 * job does the migration lookup inside the try. A ConstraintCleanupException is logged with its
 * full details and swallowed, and completion is reported afterwards.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private.MaintenanceScripts.Recording
{
    internal class Version001To023: IRecordingMaintenanceJob
    {
        private readonly Func<string, IEfStateService> efStateServiceProvider;
        private readonly IDuplicateIdFixer duplicateIdFixer;

        public Version001To023(Func<string, IConnectionStringEfStateService> efStateServiceProvider,
            IDuplicateIdFixer duplicateIdFixer)
        {
            this.efStateServiceProvider = efStateServiceProvider;
            this.duplicateIdFixer = duplicateIdFixer;
        }

        public string JobName => nameof(Version001To023);

        public int From => 1;
        public int To => 23;

        public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            Log.Info($"Executing maintenance job {JobName}: {MaintenanceProgressStep.CleaningUpDuplicatePrimaryKeys}");
            partialResult.Report(MaintenanceProgressStep.CleaningUpDuplicatePrimaryKeys);

            try
            {
                var efStateService = efStateServiceProvider(connectionString);
                var migrationAppliedToTargetDatabase = await efStateService.HasMigrationAsync("20230307084714_MigrateRemainingSchema");
                var tableName = "RECORDING_FILE";
                // Example: if the migration is present, the fixer gets RECORDING_FILE and ID; if
                // it is absent, it gets RECORDING_FILE and RECORDING_FILE_ID.
                var primaryKeyName = migrationAppliedToTargetDatabase ? "ID" : $"{tableName}_ID";

                await duplicateIdFixer.CleanUpTableAsync(connectionString, tableName, primaryKeyName, partialResult);
            }
            catch (ConstraintCleanupException e)
            {
                Log.Warn($"An error occurred when fixing duplicate ids for recording database. {e}");
            }

            partialResult.Report(MaintenanceProgressStep.CleaningUpDuplicatePrimaryKeysCompleted);
        }
    }
}
