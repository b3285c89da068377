/*
 * Recording-database job for versions 1 through 16 inclusive. It reports a start step and has the
 * constraints fixer clean up two FILE_SEQ foreign-key columns against their referenced keys, then
 * reports completion. A ConstraintCleanupException is only logged, so the job still counts as
 * successful; other exceptions reach RunMaintenanceJobsAsync.
 */
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private.MaintenanceScripts.Recording
{
	internal class Version001To016 : IRecordingMaintenanceJob
	{
		private readonly IConstraintsFixer constraintsFixer;

		public Version001To016(IConstraintsFixer constraintsFixer)
		{
			this.constraintsFixer = constraintsFixer;
		}

		public string JobName => nameof(Version001To016);

		public int From => 1;

		public int To => 16;

		public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
		{
			partialResult.Report(MaintenanceProgressStep.CleaningUpForeignKeys);
			try
			{
				// If this first cleanup throws ConstraintCleanupException, the second one is
				// skipped.
				await constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.SEQ_ID", "RECORDING_SEQUENCE.RECORDING_SEQUENCE_ID", partialResult);
				await constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.FILE_ID", "RECORDING_FILE.RECORDING_FILE_ID", partialResult);
			}
			catch (ConstraintCleanupException e)
			{
				Log.Warn($"An error occurred when fixing constraints for recording database. {e}");
			}

			partialResult.Report(MaintenanceProgressStep.CleanUpForeignKeysCompleted);
		}
	}
}
