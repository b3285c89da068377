/*
 * Wraps a BoolConfiguration for the view and uses the permission's display name as its InfoText.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions
{
    public class BoolConfigurationViewModel : ConfigurationViewModelBase
    {
        public BoolConfigurationViewModel(BoolConfiguration permission)
        {
            this.Permission = permission;
            this.InfoText = permission.DisplayName;
        }
    }
}
