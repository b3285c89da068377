/*
 * Declares the maintenance contract. One call lists MaintenanceInfo items for the given
 * parameters; the other runs maintenance for one item, reports MaintenanceProgress through a
 * partial-result sink and returns a MaintenanceResult. The enums list those outcomes, the callers
 * that may start maintenance, and the progress steps.
 */
using Telvonex.Core.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DatabaseMaintenance
{
    public interface IMaintenance
    {
        Task<IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync(MaintenanceParameters parameters);

        Task<MaintenanceResult> PerformMaintenanceAsync(MaintenanceInfo maintenanceInfo, IPartialResult<MaintenanceProgress> partialResult);
    }


    public enum MaintenanceResult
    {
        DatabaseNotFound,
        SetDatabaseAccessModeFailed,
        ValidationFailed,
        CompressionFailed,
        RebuildFailed,
        BackupFolderCreationFailed,
        BackupFileCreationFailed,
        DatabaseAccessFailed,
        MaintenanceJobFailed,
        /// <summary>
        /// Both Success and SuccessByUsingDefaultBackupFolder are successful outcomes, so a test
        /// for success has to accept either value.
        /// </summary>
        Success,
        SuccessByUsingDefaultBackupFolder
    }

    public enum MaintenanceCaller
    {
        Unknown,
        AcsSetup,
        StandaloneDatabaseMaintainer,
        AcsServiceControl
    }

    /// <summary>
    /// The jobs report these steps in start and completion pairs, for example CleaningUpForeignKeys
    /// before the cleanup and CleanUpForeignKeysCompleted after it.
    /// </summary>
    public enum MaintenanceProgressStep
    {
        ValidatingDatabase, ValidationCompleted,
        CreatingBackupFile, CreateBackupFileCompleted,
        CleaningUpForeignKeys, ForeignKeyViolationsFound, CleanUpForeignKeysCompleted,
        CompressingDatabase, CompressionCompleted,
        RebuildingDatabase, RebuildCompleted,
        SettingReadOnly, SettingReadWrite, AbortingMaintenance,
        RemovingCompressedFile,
        SettingDatabaseOptions,
        InvalidFirmwareEntriesFound,
        CleaningUpDuplicatePrimaryKeys, PrimaryKeyViolationsFound, CleaningUpDuplicatePrimaryKeysCompleted,
        FixingPotentialIssueCausedByPrimaryKeyCleanup, FixingPotentialIssueCausedByPrimaryKeyCleanupCompleted
    }
}
