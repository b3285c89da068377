/*
 * Code-behind for the certificate validation warning window; the constructor only loads its XAML
 * markup through InitializeComponent.
 */
using Client.Common.RenderWindow;

namespace Client.Application.LogOn.CertificateValidation.Private
{
    /// <summary>
    /// Interaction logic for CertificateValidationWarningDialog.xaml
    /// </summary>
    public partial class CertificateValidationWarningDialogView : ChromeWindow
    {
        public CertificateValidationWarningDialogView()
        {
            InitializeComponent();
        }
    }
}
