/*
 * Base for configuration items in the client group: it supplies the group label and client icon
 * template, and lets every user see these items whatever their permissions. Subclasses still
 * supply the title, tooltip, order and help page.
 */
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System.Windows;

namespace Client.Configuration.Workspace
{
    public abstract class ClientConfigurationItemBase : ConfigurationItemBase
    {
        public override string Group
        {
            get { return Resources.Configuration_Group_Client; }
        }

        public override string IconTemplate
        {
            get { return IconKeys.ClientIconTemplate; }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // All users have the right to view the general configurations
            return true;
        }
    }
}
