/*
 * Base for the permission configuration view models. Filtering matches on the permission's display
 * name and yields a single null entry when no permission is set.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions
{
    using Telvonex.UI.Mvvm;

    public abstract class ConfigurationViewModelBase : ViewModelBase, IFilterable
    {
        public PermissionConfigurationBase Permission { get; set; }

        public string InfoText { get; set; }

        public object[] GetFilterableObjects() => new object[] { this.Permission?.DisplayName };
    }
}
