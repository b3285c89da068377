/*
 * Code-behind for a XAML user control that does nothing beyond loading its markup.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions
{
    using System.Windows.Controls;

    public partial class EmptyConfigurationView : UserControl
    {
        public EmptyConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
