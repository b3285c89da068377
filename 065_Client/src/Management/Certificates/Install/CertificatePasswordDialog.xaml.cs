using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Management.Certificates.Install
{
    /// <summary>
    /// Interaction logic for CertificatePasswordDialog.xaml.
    /// </summary>
    public partial class CertificatePasswordDialog : ChromeWindow
    {
        /// <summary>
        /// Hosts the PasswordBox for a certificate passphrase; the title comes from the data
        /// context's Title binding.
        /// </summary>
        public CertificatePasswordDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the passphrase the user types to the view model's password.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is CertificatePasswordDialogViewModel viewModel)
            {
                viewModel.Password = PasswordBox.Password;
            }
        }

    }
}
