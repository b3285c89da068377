/*
 * WPF user control code-behind; creating it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
    /// <summary>
    /// Interaction logic for ConnectionStatusControl.xaml
    /// </summary>
    public partial class ConnectionStatusControl : UserControl
    {
        public ConnectionStatusControl()
        {
            // Without this call, none of the content declared in the XAML is created.
            InitializeComponent();
        }
    }
}
