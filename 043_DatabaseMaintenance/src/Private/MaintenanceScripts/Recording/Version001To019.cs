/*
 * Cleans up duplicate primary keys in RECORDING_FILE for the recording versions this job covers.
 * It reports a start step, hands the table, its key column and the progress sink to the injected
 * fixer, and then reports a completion step. A ConstraintCleanupException is logged as a warning
 * and swallowed, so the job still completes. Any other exception propagates and skips the
 * completion report.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private.MaintenanceScripts.Recording
{
    /// <summary>
    /// Maintenance script for Recording-database between version 1 and 19.
    /// Fixing duplicate IDs in the RECORDING_FILE table.
    /// </summary>
    internal class Version001To019 : IRecordingMaintenanceJob
    {
        private readonly IDuplicateIdFixer duplicateIdFixer;

        public Version001To019(IDuplicateIdFixer duplicateIdFixer)
        {
            this.duplicateIdFixer = duplicateIdFixer;
        }

        public string JobName => nameof(Version001To019);
        public int From => 1;
        public int To => 19;

        public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            partialResult.Report(MaintenanceProgressStep.CleaningUpDuplicatePrimaryKeys);
            try
            {
                // The same progress sink is passed in, so the fixer can report its own progress
                // between the two steps.
                await duplicateIdFixer.CleanUpTableAsync(connectionString, "RECORDING_FILE", "RECORDING_FILE_ID", partialResult);
            }
            catch (ConstraintCleanupException e)
            {
                Log.Warn($"An error occurred when fixing duplicate ids for recording database. {e}");
            }

            partialResult.Report(MaintenanceProgressStep.CleaningUpDuplicatePrimaryKeysCompleted);
        }
    }
}
