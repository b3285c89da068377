/*
 * Code-behind whose constructor only builds the view's markup-defined content.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.PermissionConfiguration;

public partial class UserPermissionWebPageTabView
{
	public UserPermissionWebPageTabView()
	{
		this.InitializeComponent();
	}
}
