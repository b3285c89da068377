/*
 * Code-behind for the window listing per-server passphrase results; it only loads its XAML
 * content.
 */
using Client.Common.RenderWindow;

namespace Client.Common.Certificates.Private.UI
{
    /// <summary>
    /// Interaction logic for SetPassphraseResultDialog.xaml
    /// </summary>
    public partial class SetPassphraseResultDialog : ChromeWindow
    {
        public SetPassphraseResultDialog()
        {
            InitializeComponent();
        }
    }
}
