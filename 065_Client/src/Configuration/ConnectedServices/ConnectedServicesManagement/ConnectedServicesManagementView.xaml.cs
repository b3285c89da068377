using System.Windows.Controls;


namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement
{
    /// <summary>
    /// View representing all connect services management deatils.
    /// </summary>
    public partial class ConnectedServicesManagementView : UserControl
    {
        public ConnectedServicesManagementView()
        {
            // Loads the XAML markup; keep it first, before any named element is used.
            this.InitializeComponent();
        }
    }
}
