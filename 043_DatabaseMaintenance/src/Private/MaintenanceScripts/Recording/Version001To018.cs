/*
 * Moves a recording database from version 1 to 18 by having the injected fixer clean up duplicate
 * RECORDING_FILE_ID keys in RECORDING_FILE, with progress reports before and after the cleanup.
 */
namespace DatabaseMaintenance.Private.MaintenanceScripts.Recording
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    internal class Version001To018 : IRecordingMaintenanceJob
    {
        private readonly IDuplicateIdFixer duplicateIdFixer;

        public Version001To018(IDuplicateIdFixer duplicateIdFixer)
        {
            this.duplicateIdFixer = duplicateIdFixer;
        }

        public string JobName => nameof(Version001To018);

        public int From => 1;

        public int To => 18;

        public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            partialResult.Report(MaintenanceProgressStep.CleaningUpDuplicatePrimaryKeys);

            try
            {
                // The same progress sink is passed on, so any reports the fixer makes fall between
                // the start and completion steps.
                await this.duplicateIdFixer.CleanUpTableAsync(
                    connectionString,
                    "RECORDING_FILE",
                    "RECORDING_FILE_ID",
                    partialResult);
            }
            catch (ConstraintCleanupException e)
            {
                // The exception is logged and not rethrown, so the completion step is still
                // reported and the job ends normally.
                Log.Warn($"An error occurred when fixing duplicate ids for recording database. {e}");
            }

            partialResult.Report(MaintenanceProgressStep.CleaningUpDuplicatePrimaryKeysCompleted);
        }
    }
}
