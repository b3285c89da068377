/*
 * Gives fixed answers to the camera management view's feature questions under the AcsOnly
 * registration, the opposite of the Acm set. Editing, removal, the HTTPS and Dotx columns, the
 * security menu and backup/restore are off, while the camera names and manufacturer columns are
 * shown.
 */
using Client.Management.WorkspaceCameraManagement;

using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Acm
{
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsCameraManagementControlViewModelParameters : ICameraManagementControlViewModelParameters
    {
        public bool CanEditDevices => false;
        public bool CanRemoveDevices => false;
        public bool IsCameraNamesColumnVisible => true;
        public bool IsManufacturerColumnVisible => true;
        public bool IsHttpsColumnVisible => false;
        public bool IsDotxColumnVisible => false;
        public bool IsSecurityMenuVisible => false;
        public bool IsBackupRestoreEnabled => false;
    }
}
