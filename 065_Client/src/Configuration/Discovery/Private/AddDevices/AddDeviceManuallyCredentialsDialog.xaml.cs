using Client.Common.RenderWindow;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Interaction logic for AddDeviceManuallyCredentialsDialog.xaml
    /// </summary>
    public partial class AddDeviceManuallyCredentialsDialog : ChromeWindow
    {
        /// <summary>
        /// The dialog gets its view model from the caller; the user name is bound, the password is handed over
        /// by OnPasswordChanged.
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
            if (DataContext is AddDeviceManuallyCredentialsDialogViewModel viewModel)
            {
                viewModel.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }
    }
}
