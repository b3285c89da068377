/*
 * WPF user control whose code here only loads its layout, which is declared in the matching XAML
 * file.
 */
using Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private;
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
    /// <summary>
    /// Interaction logic for ConnectionConfigurationControl.xaml
    /// </summary>
    public partial class ConnectionConfigurationControl : UserControl
    {
        public ConnectionConfigurationControl()
        {
            // Builds the XAML-declared elements; any named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
