/*
 * Code-behind for the cloud information panel; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.CloudManagement.Private
{
    public partial class CloudInformationControl : UserControl
    {
        public CloudInformationControl()
        {
            InitializeComponent();
        }
    }
}
