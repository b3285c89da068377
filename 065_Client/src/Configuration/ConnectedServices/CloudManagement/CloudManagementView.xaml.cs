/*
 * Code-behind for the cloud management view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.CloudManagement
{
    public partial class CloudManagementView : UserControl
    {
        public CloudManagementView()
        {
            InitializeComponent();
        }
    }
}
