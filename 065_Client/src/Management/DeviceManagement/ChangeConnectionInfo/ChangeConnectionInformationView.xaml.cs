/*
 * Code-behind for a ChromeWindow-based view; the constructor only loads the XAML-defined content,
 * and there is no other logic.
 */
using Client.Common.RenderWindow;

namespace Client.Management.DeviceManagement.ChangeConnectionInfo
{
    /// <summary>
    /// Interaction logic for ChangeConnectionInformationView.xaml
    /// </summary>
    public partial class ChangeConnectionInformationView : ChromeWindow
    {
        public ChangeConnectionInformationView()
        {
            InitializeComponent();
        }
    }
}
