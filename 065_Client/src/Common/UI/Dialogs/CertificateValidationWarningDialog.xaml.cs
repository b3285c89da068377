/*
 * Code-behind for the certificate validation warning window; the ChromeWindow constructor just
 * loads the XAML layout.
 */
using Client.Common.RenderWindow;

namespace Client.Common.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for CertificateValidationWarningDialog.xaml
    /// </summary>
    public partial class CertificateValidationWarningDialog : ChromeWindow
    {
        public CertificateValidationWarningDialog()
        {
            InitializeComponent();
        }
    }
}
