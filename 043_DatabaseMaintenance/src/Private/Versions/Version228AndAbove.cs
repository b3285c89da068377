/*
 * Maintains the split layout: a main database at version 228 or above, plus log and recording
 * databases of any version, stored beside it as <name>_LOGS.FDB and <name>_RECORDINGS.FDB. Before
 * each rebuild the hook reads the type string stored in that database and runs orphan cleanup for
 * log or recording databases only; the main database gets none. After each rebuild only the main
 * database has its server shutdown status reset, while the caller counters are raised for every
 * file. Log cleanup picks table and column names from the database version value and from whether
 * any EF migration has been applied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private.Versions
{
    internal class Version228AndAbove : MaintenanceVersion
    {
        private readonly IDatabaseTools databaseTools;
        private readonly IConstraintsFixer constraintsFixer;
        private readonly Func<string, IEfStateService> efStateServiceProvider;

        public Version228AndAbove(IDatabaseTools databaseTools, IFileSystemUtils fileSystemUtils, IDatabaseCompressor compressor, IConstraintsFixer constraintsFixer, Func<string, IEfStateService> efStateServiceProvider)
            : base(databaseTools, fileSystemUtils, compressor)
        {
            this.databaseTools = databaseTools;
            this.constraintsFixer = constraintsFixer;
            this.efStateServiceProvider = efStateServiceProvider;
        }

        public override bool IsCompatible(int dbVersion, string dbType)
        {
            // Because && binds tighter than ||, log and recording databases match at any version.
            // For example, (150, LogValueObjectBase) matches, while (227, MainValueObjectBase)
            // does not.
            return (dbVersion >= 228 && dbType == DbTypeStrings.MainValueObjectBase) || dbType == DbTypeStrings.LogValueObjectBase || dbType == DbTypeStrings.RecordingValueObjectBase;
        }

        protected override IList<string> GetDatabaseFilePaths(string mainDatabaseFilePath)
        {
            // For example, D:\Db\MAIN.FDB gives D:\Db\MAIN_LOGS.FDB and D:\Db\MAIN_RECORDINGS.FDB.
            // The suffix files always end in .FDB, whatever extension the main file has.
            var nameWithoutExtension = Path.GetFileNameWithoutExtension(mainDatabaseFilePath);
            var logsDatabaseFileName = nameWithoutExtension + "_LOGS.FDB";
            var recordingsDatabaseFileName = nameWithoutExtension + "_RECORDINGS.FDB";

            // Every path, including the main one, is kept only if it exists. The list can
            // therefore be empty or lack the main file, but it keeps the order main, logs,
            // recordings.
            var databaseFilePaths = new[]
            {
                mainDatabaseFilePath,
                ReplaceFileName(mainDatabaseFilePath, logsDatabaseFileName),
                ReplaceFileName(mainDatabaseFilePath, recordingsDatabaseFileName)
            }.Where(File.Exists).ToList();
            
            return databaseFilePaths;
        }

        protected override async Task PerformPreRebuildMaintenanceAsync(string databaseFilePath, string connectionString,
            IPartialResult<MaintenanceProgress> partialResult)
        {
            // The choice rests on the type stored in the database, not on the file name. Any other
            // type, including the main type, gets no pre-rebuild work.
            var dbType = await this.databaseTools.GetDbTypeAsync(connectionString);

            if (dbType == DbTypeStrings.LogValueObjectBase)
            {
                await this.CleanUpLogsAsync(connectionString, partialResult);
                return;
            }
            
            if (dbType == DbTypeStrings.RecordingValueObjectBase)
            {
                await this.CleanUpRecordingsAsync(connectionString, partialResult);
            }
        }

        protected override async Task PerformPostRebuildMaintenanceAsync(MaintenanceCaller callerOrigin, string connectionString,
            IPartialResult<MaintenanceProgress> partialResult)
        {
            // The type is read again through the connection string fetched after the rebuild.
            if (await this.databaseTools.GetDbTypeAsync(connectionString) == DbTypeStrings.MainValueObjectBase)
            {
                await this.databaseTools.ResetServerShutdownStatusAsync(connectionString);
            }

            await this.databaseTools.IncreaseMaintenanceCallerCountersAsync(connectionString, callerOrigin);
        }

        private static string ReplaceFileName(string filePath, string newFileName)
        {
            return Path.Combine(Path.GetDirectoryName(filePath), newFileName);
        }

        private async Task CleanUpLogsAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult)
        {
            partialResult.Report(MaintenanceProgressStep.CleaningUpForeignKeys);

            // A version value above 4 selects the LOGBASE/LOGDATA names, and 4 or below selects
            // the ALARMKEYVALUE/LOGOBJECT/LOGKEYVALUE names.
            var odsVersion = await this.databaseTools.GetDbVersionAsync(connectionString);
            var isVersionLargerThan4 = odsVersion > 4;

            // This check runs outside the try, so its exceptions are not caught there. When any
            // migration has been applied, both alarm cleanups are skipped and the log cleanup uses
            // the LOG_DATA/LOG names.
            var anyMigrationApplied = await this.efStateServiceProvider(connectionString).AnyMigrationAppliedAsync();
            try
            {
                // LOGOBJECT.LOG_ID -> ALARM.ALARM_ID
                var cleanUpTableAlarmTask = anyMigrationApplied
                    ? null
                    : this.constraintsFixer.CleanUpTableAsync(connectionString, isVersionLargerThan4 ? "ALARM.ALARM_ID" : "ALARMKEYVALUE.ALARM_ID", isVersionLargerThan4 ? "LOGBASE.LOG_ID" : "ALARM.ALARM_ID", partialResult);
                
                // ALARM.ALARM_ID -> ALARMSEQUENCEIDS.ID
                var cleanUpTableAlarmSequenceIdsTask = anyMigrationApplied
                    ? null
                    : this.constraintsFixer.CleanUpTableAsync(connectionString, "ALARMSEQUENCEIDS.ID", "ALARM.ALARM_ID",
                        partialResult);

                // LOG_DATA.LOG_ID -> LOG.ID
                var cleanUpTableLogsTask = this.constraintsFixer.CleanUpTableAsync(connectionString, anyMigrationApplied ? "LOG_DATA.LOG_ID" : (isVersionLargerThan4 ? "LOGDATA.LOG_ID" : "LOGKEYVALUE.LOG_ID"), anyMigrationApplied ? "LOG.ID" : (isVersionLargerThan4 ? "LOGBASE.LOG_ID" : "LOGOBJECT.LOG_ID"), partialResult);
                
                // Example of the argument pairs passed. With migrations applied there is only
                // (LOG_DATA.LOG_ID, LOG.ID). With none applied and a version value of 5 there are
                // (ALARM.ALARM_ID, LOGBASE.LOG_ID), (ALARMSEQUENCEIDS.ID, ALARM.ALARM_ID) and
                // (LOGDATA.LOG_ID, LOGBASE.LOG_ID). Skipped tasks are null and are filtered out,
                // because Task.WhenAll throws ArgumentException on a null element.
                await Task.WhenAll(new[] { cleanUpTableAlarmTask, cleanUpTableAlarmSequenceIdsTask, cleanUpTableLogsTask }.Where(task => task != null));
            }
            catch(ConstraintCleanupException)
            {
                // The exception is swallowed without its message, and the rebuild continues.
                Log.Warn("An error occured when fixing constraints for log database.");
            }
            
            // The connection is closed after cleanup and before the base class rebuilds the file.
            this.databaseTools.Close(connectionString);

            partialResult.Report(MaintenanceProgressStep.CleanUpForeignKeysCompleted);
        }

        private async Task CleanUpRecordingsAsync(string connectionString,
            IPartialResult<MaintenanceProgress> partialResult)
        {
            // This start report is matched by the completed report below, whether cleanup
            // succeeded or failed with a swallowed exception.
            partialResult.Report(MaintenanceProgressStep.CleaningUpForeignKeys);

            try
            {
                // RECORDING_SEQUENCE.RECORDING_SEQUENCE_ID -> FILE_SEQ.SEQ_ID
                // RECORDING_FILE.RECORDING_FILE_ID -> FILE_SEQ.FILE_ID
                await Task.WhenAll(
                    this.constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.SEQ_ID", "RECORDING_SEQUENCE.RECORDING_SEQUENCE_ID", partialResult),
                    this.constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.FILE_ID", "RECORDING_FILE.RECORDING_FILE_ID", partialResult));
            }
            catch (ConstraintCleanupException)
            {
                // Only ConstraintCleanupException is swallowed. Other exceptions skip the Close
                // call and the completion report.
                Log.Warn("An error occured when fixing constraints for recording database.");
            }
            
            this.databaseTools.Close(connectionString);

            partialResult.Report(MaintenanceProgressStep.CleanUpForeignKeysCompleted);
        }
    }
}
