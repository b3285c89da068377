/*
 * Base for recording configuration items: it sets the recordings group label and icon, and gates
 * access on the permission to manage cameras rather than on system management.
 */
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System.Windows;

namespace Client.Configuration.Workspace
{
    public abstract class RecordingConfigurationItemBase : ConfigurationItemBase
    {
        public override string Group
        {
            get { return Resources.Configuration_Group_Recordings; }
        }

        public override string IconTemplate
        {
            get { return IconKeys.RecordingsIconTemplate; }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageCameras;
        }
    }
}
