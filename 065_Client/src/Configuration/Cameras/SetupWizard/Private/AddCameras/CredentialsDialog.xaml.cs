using System.Windows;

namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    /// <summary>
    /// Interaction logic for CredentialsDialog.xaml
    /// </summary>
    public partial class CredentialsDialog
    {
        /// <summary>
        /// Builds the credentials window declared in the matching XAML.
        /// </summary>
        public CredentialsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the typed password to the view model; it is kept nowhere else.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is Devices.AddEditDevices.Wizard.DeviceSearch.CredentialsDialogViewModel viewModel)
            {
                viewModel.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }
    }
}
