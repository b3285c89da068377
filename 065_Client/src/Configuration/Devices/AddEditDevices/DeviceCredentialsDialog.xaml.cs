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
        /// <summary>
        /// Hands the typed password to the view model; it is kept nowhere else.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is DeviceCredentialsDialogViewModel viewModel)
            {
                viewModel.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
