/*
 * Rotates backups of one type under a root folder, keeping a given count, and deletes empty ones;
 * PreMaintenance is the only type.
 */
namespace DatabaseMaintenance.Private
{
    internal interface IMaintenanceBackupFileService
    {
        void RotateBackups(BackupType backupType, int backupsToKeep, string backupRootDir);
        void DeleteEmptyBackups(BackupType backupType, string backupRootDir);
    }
    
    public enum BackupType
    {
        PreMaintenance
    }
}
