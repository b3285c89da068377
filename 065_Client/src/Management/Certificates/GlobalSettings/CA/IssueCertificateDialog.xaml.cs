/*
 * Code-behind for a chrome-styled dialog. Once loaded, it sizes its height to its content and
 * focuses the subject common name box, and it copies the password box text into the view model on
 * each change.
 */
using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Management.Certificates.GlobalSettings.CA
{
    public partial class IssueCertificateDialog : ChromeWindow
    {
        public IssueCertificateDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SizeToContent = SizeToContent.Height;
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), SubjectCommonNameTextBox);
        }

        /// <summary>
        /// Hands the typed password to the view model; it is kept nowhere else.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Does nothing while the DataContext is not an IssueCertificateDialogViewModel.
            if (DataContext is IssueCertificateDialogViewModel viewModel)
            {
                viewModel.Password = PasswordBox.Password;
            }
        }
    }
}
