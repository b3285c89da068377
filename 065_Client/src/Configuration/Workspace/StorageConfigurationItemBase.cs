/*
 * Base for storage configuration items: it sets the storage group label and icon, and makes these
 * items available only to users whose permissions allow managing the system.
 */
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System.Windows;

namespace Client.Configuration.Workspace
{
    public abstract class StorageConfigurationItemBase : ConfigurationItemBase
    {
        public override string Group
        {
            get { return Resources.Configuration_Group_Storage; }
        }

        public override string IconTemplate
        {
            get { return IconKeys.StorageIconTemplate; }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }
    }
}
