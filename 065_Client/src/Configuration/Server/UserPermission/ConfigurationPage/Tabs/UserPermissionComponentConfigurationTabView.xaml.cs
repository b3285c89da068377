using System.Windows.Controls;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    /// <summary>
    /// Interaction logic for UserPermissionComponentConfigurationTabView.xaml.
    /// </summary>
    public partial class UserPermissionComponentConfigurationTabView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserPermissionComponentConfigurationTabView"/> class.
        /// </summary>
        public UserPermissionComponentConfigurationTabView()
        {
            // This only loads the XAML, which declares just an empty ScrollViewer. No column
            // widths are registered for this tab.
            this.InitializeComponent();
        }
    }
}
