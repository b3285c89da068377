/*
 * Code-behind for the certificate validation help window; the constructor only loads its XAML
 * markup through InitializeComponent.
 */
using Client.Common.RenderWindow;

namespace Client.Application.LogOn.CertificateValidation.Private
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
