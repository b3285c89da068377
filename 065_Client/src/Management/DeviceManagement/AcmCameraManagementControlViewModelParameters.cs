/*
 * Answers the camera management view's parameter interface with constant values, so nothing here
 * changes at run time: editing, removal and backup/restore are enabled, and the camera-name and
 * manufacturer columns stay hidden.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;

namespace Client.Management.DeviceManagement
{
    [AcmOnly]
    public class AcmCameraManagementControlViewModelParameters :
        ICameraManagementControlViewModelParameters
    {
        public bool CanEditDevices => true;

        public bool CanRemoveDevices => true;

        public bool IsCameraNamesColumnVisible => false;

        public bool IsManufacturerColumnVisible => false;

        public bool IsHttpsColumnVisible => true;

        public bool IsDotxColumnVisible => true;

        public bool IsSecurityMenuVisible => true;

        public bool IsSecurityMenuBeta => false;

        public bool IsBackupRestoreEnabled => true;
    }
}
