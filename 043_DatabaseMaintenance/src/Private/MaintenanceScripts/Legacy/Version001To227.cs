/*
 * Maintenance job for legacy databases at versions 1 through 227. It cleans five foreign-key and
 * primary-key pairs in turn through the constraints fixer, with start and completion progress
 * reports around them. A ConstraintCleanupException from any pair skips the remaining pairs and is
 * logged as a warning without being rethrown, so completion is still reported. Any other exception
 * escapes the job.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private.MaintenanceScripts.Legacy
{
    internal class Version001To227 : ILegacyMaintenanceJob
    {
        private readonly IConstraintsFixer constraintsFixer;

        public Version001To227(IConstraintsFixer constraintsFixer)
        {
            this.constraintsFixer = constraintsFixer;
        }

        public string JobName => nameof(Version001To227);

        public int From => 1;

        public int To => 227;

        public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            partialResult.Report(MaintenanceProgressStep.CleaningUpForeignKeys);

            try
            {
                // Each pair is the referencing TABLE.COLUMN followed by the referenced key. The
                // order of the calls matters, because a failure in one call skips every call after
                // it.
                await constraintsFixer.CleanUpTableAsync(connectionString, "ALARMKEYVALUE.ALARM_ID", "ALARM.ALARM_ID", partialResult);
                await constraintsFixer.CleanUpTableAsync(connectionString, "ALARMSEQUENCEIDS.ID", "ALARM.ALARM_ID", partialResult);
                await constraintsFixer.CleanUpTableAsync(connectionString, "LOGKEYVALUE.LOG_ID", "LOGOBJECT.LOG_ID", partialResult);
                await constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.SEQ_ID", "RECORDING_SEQUENCE.RECORDING_SEQUENCE_ID", partialResult);
                await constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.FILE_ID", "RECORDING_FILE.RECORDING_FILE_ID", partialResult);
            }
            catch (ConstraintCleanupException e)
            {
                Log.Warn($"Error in constraint cleanup: {e.Message}");
            }

            partialResult.Report(MaintenanceProgressStep.CleanUpForeignKeysCompleted);
        }
    }
}
