/*
 * Code-behind for the certificate validation help window, a ChromeWindow whose constructor only
 * loads its XAML-defined content.
 */
using Client.Common.RenderWindow;

namespace Client.Common.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for CertificateValidationHelpDialog.xaml
    /// </summary>
    public partial class CertificateValidationHelpDialog : ChromeWindow
    {
        public CertificateValidationHelpDialog()
        {
            InitializeComponent();
        }
    }
}
