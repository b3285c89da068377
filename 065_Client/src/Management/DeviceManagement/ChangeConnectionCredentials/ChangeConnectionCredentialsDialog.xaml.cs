/*
 * Code-behind for a ChromeWindow dialog whose constructor just builds the layout declared in its
 * XAML.
 */
using Client.Common.RenderWindow;

namespace Client.Management.DeviceManagement.ChangeConnectionCredentials
{
    public partial class ChangeConnectionCredentialsView : ChromeWindow
    {
        public ChangeConnectionCredentialsView()
        {
            InitializeComponent();
        }
    }
}
