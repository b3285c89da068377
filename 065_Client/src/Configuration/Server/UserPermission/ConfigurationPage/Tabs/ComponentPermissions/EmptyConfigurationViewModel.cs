/*
 * A configuration view model that adds no members and whose Permission stays unset.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions
{
    internal class EmptyConfigurationViewModel : ConfigurationViewModelBase
    {
    }
}
