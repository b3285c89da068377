/*
 * Code-behind that carries the unbindable passphrase box's contents to the view model. It also
 * lets the view model clear the box and focus it again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Management.ExportImport.Internal.Import.FileSelectPage
{
    public partial class FileSelectPage : UserControl
    {
        public FileSelectPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is attached once, here, and only if the DataContext already implements
        /// IFileSelectPage at this point.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            if (this.DataContext is IFileSelectPage viewModel)
            {
                viewModel.SetFocusToAndEmptyPassPhrase += SetFocusToAndEmptyPassPhrase;
            }
        }

        public void SetFocusToAndEmptyPassPhrase(object sender, System.EventArgs e)
        {
            PassPhraseBox.Password = "";
            PassPhraseBox.Focus();
        }

        /// <summary>
        /// The box hands what the user types to the view model's passphrase, which enables Next.
        /// </summary>
        private void PassPhraseChanged(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, this needs the concrete view model type, not the
            // interface.
            if (this.DataContext is FileSelectPageViewModel viewModel)
            {
                viewModel.PassPhrase = PassPhraseBox.Password;
            }
        }

        public void KeyUpInPassPhraseBox(object sender, KeyEventArgs e)
        {
            // Only Return submits; other keys just leave the text for PassPhraseChanged.
            if (e.Key == Key.Return)
            {
                PassPhraseEntered();
            }
        }

        private void PassPhraseEntered()
        {
            if (this.DataContext is IFileSelectPage viewModel)
            {
                viewModel.PassPhraseEntered(PassPhraseBox.Password);
            }
        }
    }
}
