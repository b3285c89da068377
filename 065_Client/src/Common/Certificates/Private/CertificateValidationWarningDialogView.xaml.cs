/*
 * Code-behind for the certificate warning dialog window. It only initialises the XAML; behaviour
 * is supplied by its view model.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Common.Certificates.Private
{
    /// <summary>
    /// Interaction logic for CertificateValidationWarningDialogView.xaml
    /// </summary>
    public partial class CertificateValidationWarningDialogView : ChromeWindow
    {
        public CertificateValidationWarningDialogView()
        {
            InitializeComponent();
        }
    }
}
