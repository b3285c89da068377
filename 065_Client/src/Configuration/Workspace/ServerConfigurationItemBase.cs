/*
 * Base for server configuration items: it sets the server group label and icon, and makes these
 * items available only to users whose permissions allow managing the system.
 */
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System.Windows;

namespace Client.Configuration.Workspace
{
    public abstract class ServerConfigurationItemBase : ConfigurationItemBase
    {
        public override string Group
        {
            get { return Resources.Configuration_Group_Server; }
        }

        public override string IconTemplate
        {
            get { return IconKeys.ServerIconTemplate; }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }
    }
}
