/*
 * Gives fixed answers to the camera management view's feature questions under the AcmOnly
 * registration. Editing, removal, the HTTPS and Dotx columns, the security menu and backup/restore
 * are on, while the camera names and manufacturer columns are hidden.
 */
using Client.Management.WorkspaceCameraManagement;

using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Acm
{
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmCameraManagementControlViewModelParameters : ICameraManagementControlViewModelParameters
    {
        public bool CanEditDevices => true;
        public bool CanRemoveDevices => true;
        public bool IsCameraNamesColumnVisible => false;
        public bool IsManufacturerColumnVisible => false;
        public bool IsHttpsColumnVisible => true;
        public bool IsDotxColumnVisible => true;
        public bool IsSecurityMenuVisible => true;
        public bool IsBackupRestoreEnabled => true;
    }
}
