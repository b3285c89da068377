/*
 * Code-behind for the system permission tab; it only loads its XAML component.
 */
using System.Windows.Controls;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    /// <summary>
    /// Interaction logic for UserPermissionSystemTabView.xaml
    /// </summary>
    public partial class UserPermissionSystemTabView
    {
        public UserPermissionSystemTabView()
        {
            InitializeComponent();
        }
    }
}
