/*
 * Maintenance job for logs databases at versions 1 to 4. It cleans foreign-key and primary-key
 * pairs, choosing table names by whether any Entity Framework migration is applied. Without
 * migrations it cleans both alarm pairs and then LOGKEYVALUE against LOGOBJECT. With migrations it
 * cleans only LOG_DATA against LOG. A ConstraintCleanupException is logged as a warning and
 * swallowed, so completion is reported either way.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private.MaintenanceScripts.Logs
{
    internal class Version001To004 : ILogsMaintenanceJob
    {
        /// <summary>
        /// Creates a migration-state service for a connection string. The constructor receives a
        /// provider of the derived connection-string interface, and Func covariance lets it be
        /// stored here.
        /// </summary>
        private readonly Func<string, IEfStateService> efStateServiceProvider;
        private readonly IConstraintsFixer constraintsFixer;

        public Version001To004(
            Func<string, IConnectionStringEfStateService> efStateServiceProvider,
            IConstraintsFixer constraintsFixer
        )
        {
            this.efStateServiceProvider = efStateServiceProvider;
            this.constraintsFixer = constraintsFixer;
        }

        public string JobName => nameof(Version001To004);

        public int From => 1;

        public int To => 4;

        public async Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            partialResult.Report(MaintenanceProgressStep.CleaningUpForeignKeys);

            // This lookup runs before the try, so if it fails the job throws and
            // CleanUpForeignKeysCompleted is never reported.
            var efMigrationsApplied = await efStateServiceProvider(connectionString).AnyMigrationAppliedAsync();

            try
            {
                if (!efMigrationsApplied)
                {
                    await constraintsFixer.CleanUpTableAsync(connectionString, "ALARMKEYVALUE.ALARM_ID", "ALARM.ALARM_ID", partialResult);
                    await constraintsFixer.CleanUpTableAsync(connectionString, "ALARMSEQUENCEIDS.ID", "ALARM.ALARM_ID", partialResult);
                }

                await constraintsFixer.CleanUpTableAsync(connectionString, efMigrationsApplied ? "LOG_DATA.LOG_ID" : "LOGKEYVALUE.LOG_ID", efMigrationsApplied ? "LOG.ID" : "LOGOBJECT.LOG_ID", partialResult);
            }
            catch (ConstraintCleanupException)
            {
                Log.Warn("An error occurred when fixing constraints for log database.");
            }

            partialResult.Report(MaintenanceProgressStep.CleanUpForeignKeysCompleted);
        }
    }
}
