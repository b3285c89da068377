/*
 * Base for configuration items in the connected-services group: it fixes the group label and icon
 * template, and shows these items only to users whose permissions allow managing the system.
 */
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System.Windows;

namespace Client.Configuration.Workspace
{
    public abstract class ConnectedServicesConfigurationItemBase : ConfigurationItemBase
    {
        public override string Group
        {
            get { return Resources.Configuration_Group_ConnectedServices; }
        }

        public override string IconTemplate
        {
            get { return IconKeys.ConnectedServicesIconTemplate; }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }
    }
}
