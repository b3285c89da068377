/*
 * Maintains databases older than version 228 that have no type string: the main file and, if
 * present, a LICENSE.FDB in the same folder. The base class backs up each file, calls the
 * pre-rebuild hook, rebuilds it, and then calls the post-rebuild hook. Before rebuilding any file
 * other than the license file, the hook runs five orphan cleanups in parallel through the
 * constraints fixer. After each rebuild it resets the server shutdown status and then raises the
 * caller counters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private.Versions
{
    internal class BelowVersion228 : MaintenanceVersion
    {
        private const string LicenseDatabaseFileName = "LICENSE.FDB";

        private readonly IDatabaseTools databaseTools;
        private readonly IConstraintsFixer constraintsFixer;

        public BelowVersion228(IDatabaseTools databaseTools, IFileSystemUtils fileSystemUtils, IDatabaseCompressor compressor, IConstraintsFixer constraintsFixer)
            : base(databaseTools, fileSystemUtils, compressor)
        {
            this.databaseTools = databaseTools;
            this.constraintsFixer = constraintsFixer;
        }

        public override bool IsCompatible(int dbVersion, string dbType)
        {
            // Matches only when both hold. For example, (227, null) and (227, "") match, (228,
            // null) does not, and any non-empty type string is rejected whatever the version.
            return dbVersion < 228 && string.IsNullOrEmpty(dbType);
        }

        protected override IList<string> GetDatabaseFilePaths(string mainDatabaseFilePath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(mainDatabaseFilePath);
            // The main path always comes first and is never checked for existence here, so the
            // base class processes it first and reports DatabaseNotFound if it is missing.
            var databaseFilePaths = new List<string> {mainDatabaseFilePath};

            var directory = Path.GetDirectoryName(mainDatabaseFilePath);

            // A bare file name such as "MAIN.FDB" has an empty directory, so only the main file is
            // returned and no license file is looked for.
            if (string.IsNullOrEmpty(directory))
            {
                return databaseFilePaths;
            }

            // LICENSE.FDB is in the same folder as the maintenance database
            var licenseFilePath = Path.Combine(directory, LicenseDatabaseFileName);

            // The license file is added only if it exists on disk, so its absence is not an error.
            if (!File.Exists(licenseFilePath))
            {
                return databaseFilePaths;
            }
            
            databaseFilePaths.Add(licenseFilePath);

            return databaseFilePaths;
        }

        protected override async Task PerformPreRebuildMaintenanceAsync(string databaseFilePath, string connectionString,
            IPartialResult<MaintenanceProgress> partialResult)
        {
            Parameter.RequiresNotNullOrWhiteSpace(databaseFilePath);
            // The comparison is ordinal, so only the exact upper-case name "LICENSE.FDB" skips the
            // foreign-key cleanup. Every other file name goes through it.
            if (!Path.GetFileName(databaseFilePath).Equals(LicenseDatabaseFileName, StringComparison.Ordinal))
            {
                await this.CleanUpForeignKeysAsync(connectionString, partialResult);
            }
        }

        protected override async Task PerformPostRebuildMaintenanceAsync(MaintenanceCaller callerOrigin, string connectionString,
            IPartialResult<MaintenanceProgress> partialResult)
        {
            // This runs for every file in the list, including LICENSE.FDB, using the connection
            // string fetched after the rebuild.
            await this.databaseTools.ResetServerShutdownStatusAsync(connectionString);

            await this.databaseTools.IncreaseMaintenanceCallerCountersAsync(connectionString, callerOrigin);
        }

        private async Task CleanUpForeignKeysAsync(string connectionString,
            IPartialResult<MaintenanceProgress> partialResult)
        {
            // Progress is reported as a bracketed step: this start report is matched by the
            // completed report at the end of the method, including after a swallowed cleanup
            // error.
            partialResult.Report(MaintenanceProgressStep.CleaningUpForeignKeys);

            // In each call the column on the right of the arrow comment is passed first and the
            // column on the left second. All five calls start together on the same connection
            // string, and WhenAll waits for all of them.
            try
            {
                // ALARM.ALARM_ID -> ALARMKEYVALUE.ALARM_ID
                // ALARM.ALARM_ID -> ALARMSEQUENCEIDS.ID (no constraint)
                // LOGOBJECT.LOG_ID -> LOGKEYVALUE.LOG_ID
                // RECORDING_SEQUENCE.RECORDING_SEQUENCE_ID -> FILE_SEQ.SEQ_ID
                // RECORDING_FILE.RECORDING_FILE_ID -> FILE_SEQ.FILE_ID
                await Task.WhenAll(
                    this.constraintsFixer.CleanUpTableAsync(connectionString, "ALARMKEYVALUE.ALARM_ID", "ALARM.ALARM_ID", partialResult),
                    this.constraintsFixer.CleanUpTableAsync(connectionString, "ALARMSEQUENCEIDS.ID", "ALARM.ALARM_ID", partialResult),
                    this.constraintsFixer.CleanUpTableAsync(connectionString, "LOGKEYVALUE.LOG_ID", "LOGOBJECT.LOG_ID", partialResult),
                    this.constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.SEQ_ID", "RECORDING_SEQUENCE.RECORDING_SEQUENCE_ID", partialResult),
                    this.constraintsFixer.CleanUpTableAsync(connectionString, "FILE_SEQ.FILE_ID", "RECORDING_FILE.RECORDING_FILE_ID", partialResult));
            }
            catch (ConstraintCleanupException e)
            {
                // Only ConstraintCleanupException is logged and swallowed, so the rebuild still
                // goes ahead. Any other exception propagates and skips both the Close call and the
                // completion report.
                Log.Warn($"Error in constraint cleanup: {e.Message}");
            }

            // The connection for this file is closed after cleanup and before the base class
            // rebuilds the file.
            this.databaseTools.Close(connectionString);

            partialResult.Report(MaintenanceProgressStep.CleanUpForeignKeysCompleted);
        }
    }
}
