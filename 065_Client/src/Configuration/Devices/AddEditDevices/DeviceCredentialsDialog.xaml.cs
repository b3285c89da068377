using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Interaction logic for DeviceCredentialsDialog.xaml
    /// </summary>
    public partial class DeviceCredentialsDialog : ChromeDialogWindow
    {
        public DeviceCredentialsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sizing is set after load so the window fits its finished content.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
