/*
 * Code-behind for the certificate validation help window. It only loads the XAML layout; behaviour
 * comes from the view model supplied when the dialog is shown.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Clipboard;
using Client.Common.RenderWindow;

namespace Client.Common.Certificates.Private
{
    /// <summary>
    /// Interaction logic for CertificateValidationHelpDialogView.xaml
    /// </summary>
    public partial class CertificateValidationHelpDialogView : ChromeWindow
    {
        public CertificateValidationHelpDialogView()
        {
            InitializeComponent();
        }
    }
}
