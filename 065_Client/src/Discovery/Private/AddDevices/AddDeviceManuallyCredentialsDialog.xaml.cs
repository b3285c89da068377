using Client.Common.RenderWindow;
using System.Windows.Controls;

namespace Client.Discovery.Private.AddDevices
{
    public partial class AddDeviceManuallyCredentialsDialog : ChromeWindow
    {
        /// <summary>
        /// Ties the window to its XAML layout.
        /// </summary>
        public AddDeviceManuallyCredentialsDialog()
        {
            InitializeComponent();
        }
    }
}
