/*
 * Maintenance job for logs databases at version 5 only. It cleans foreign-key and primary-key
 * pairs, choosing table names by whether any Entity Framework migration is applied. Without
 * migrations it checks ALARM against LOGBASE, ALARMSEQUENCEIDS against ALARM, and LOGDATA against
 * LOGBASE. With migrations it checks only LOG_DATA against LOG. A ConstraintCleanupException is
 * logged as a warning and swallowed, so completion is still reported.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private.MaintenanceScripts.Logs
{
    internal class Version005To005 : ILogsMaintenanceJob
    {
        private readonly Func<string, IEfStateService> efStateServiceProvider;
        private readonly IConstraintsFixer constraintsFixer;

        public Version005To005(
            Func<string, IConnectionStringEfStateService> efStateServiceProvider,
            IConstraintsFixer constraintsFixer
        )
        {
            this.efStateServiceProvider = efStateServiceProvider;
            this.constraintsFixer = constraintsFixer;
        }

        public string JobName => nameof(Version005To005);

        public int From => 5;

        public int To => 5;

        public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            partialResult.Report(MaintenanceProgressStep.CleaningUpForeignKeys);

            // This lookup sits outside the try, so if it fails the job throws before any cleanup
            // and skips the completion report.
            var efMigrationsApplied = await efStateServiceProvider(connectionString).AnyMigrationAppliedAsync();

            try
            {
                if (!efMigrationsApplied)
                {
                    await constraintsFixer.CleanUpTableAsync(connectionString, "ALARM.ALARM_ID", "LOGBASE.LOG_ID", partialResult);
                    await constraintsFixer.CleanUpTableAsync(connectionString, "ALARMSEQUENCEIDS.ID", "ALARM.ALARM_ID", partialResult);
                }

                // Example: with migrations applied this call receives LOG_DATA.LOG_ID and LOG.ID;
                // without them, LOGDATA.LOG_ID and LOGBASE.LOG_ID.
                await constraintsFixer.CleanUpTableAsync(connectionString, efMigrationsApplied ? "LOG_DATA.LOG_ID" : "LOGDATA.LOG_ID", efMigrationsApplied ? "LOG.ID" : "LOGBASE.LOG_ID", partialResult);
            }
            catch (ConstraintCleanupException)
            {
                Log.Warn("An error occurred when fixing constraints for log database.");
            }

            partialResult.Report(MaintenanceProgressStep.CleanUpForeignKeysCompleted);
        }
    }
}
