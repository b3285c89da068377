/*
 * Code-behind for the device export window. It passes checkbox and passphrase events on to the
 * view model held in DataContext and sets the window height when the window loads. Each handler
 * does nothing when DataContext is not of the type it checks for.
 */
using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Management.ExportImport.Internal.Export
{
    public partial class DeviceExportDialog : ChromeWindow
    {
        public DeviceExportDialog()
        {
            InitializeComponent();
        }

        private void EncryptFileUnchecked(object sender, RoutedEventArgs e)
        {
            if (DataContext is IDeviceExportDialog viewModel)
            {
                viewModel.EncryptCheckboxUnchecked();
            }
        }

        /// <summary>
        /// The passphrase boxes hand what the user types to the view model's passphrase properties.
        /// </summary>
        private void PassPhraseChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is DeviceExportDialogViewModel viewModel)
            {
                // PasswordBox.Password is not a dependency property and cannot be bound, so the
                // text is copied over on each change.
                viewModel.PassPhrase = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }

        private void ConfirmPassPhraseChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is DeviceExportDialogViewModel viewModel)
            {
                viewModel.ConfirmPassPhrase = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is IDeviceExportDialog viewModel)
            {
                // The height is read only once, at load, so later changes to DesiredHeight do not
                // resize the window.
                Height = viewModel.DesiredHeight;
            }
        }
    }
}
