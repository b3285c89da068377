/*
 * Reports where a system backup stands, and once a result exists, its overall result and the path
 * of the archive file. Values are set only through the two constructors, because the setters are
 * private.
 */
using JetBrains.Annotations;

namespace ExternalApi.AcsApi.Common.SystemBackup.Dtos
{
    public class SystemBackupResultDto
    {
        /// <summary>
        /// Status-only form: OverallResult stays null and ArchiveFilePath stays null, so readers
        /// must check both before using them.
        /// </summary>
        public SystemBackupResultDto(SystemBackupStatus backupStatus)
        {
            BackupStatus = backupStatus;
        }

        public SystemBackupResultDto(SystemBackupStatus backupStatus, BackupOverallResult overallResult, string archiveFilePath)
        {
            BackupStatus = backupStatus;
            OverallResult = overallResult;
            ArchiveFilePath = archiveFilePath;
        }

        public SystemBackupStatus BackupStatus { get; private set; }

        public BackupOverallResult? OverallResult { get; private set; }

        /// <summary>
        /// Null after the status-only constructor, and the three-argument constructor also accepts
        /// null here without a check.
        /// </summary>
        [CanBeNull]
        public string ArchiveFilePath { get; private set; }
    }
}
