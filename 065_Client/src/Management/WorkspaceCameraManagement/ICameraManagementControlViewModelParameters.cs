/*
 * Declares read-only switches for the camera management view: rights to edit and remove devices,
 * the visibility of four columns and the security menu, and whether backup and restore is enabled.
 */
namespace Client.Management.WorkspaceCameraManagement
{
    public interface ICameraManagementControlViewModelParameters
    {
        bool CanEditDevices { get; }
        bool CanRemoveDevices { get; }
        bool IsCameraNamesColumnVisible { get; }
        bool IsManufacturerColumnVisible { get; }
        bool IsHttpsColumnVisible { get; }
        bool IsDotxColumnVisible { get; }
        bool IsSecurityMenuVisible { get; }
        bool IsBackupRestoreEnabled { get; }
    }
}
