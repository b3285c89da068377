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

        /// <summary>
        /// Hands the typed password to the view model; it is kept nowhere else.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is IAddDeviceManuallyCredentialsDialogViewModel viewModel)
            {
                viewModel.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }
    }
}
