/*
 * Code-behind for the certificate wizard window; it loads the XAML and registers a
 * CertificateOperationType dependency property named "CertificateOperation" on this dialog type.
 */
using System.Windows;

using Client.Common.RenderWindow;

namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    /// <summary>
    /// Interaction logic for CertificateWizardDialog.xaml
    /// </summary>
    internal partial class CertificateWizardDialog
    {
        public CertificateWizardDialog()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty CertificateOperationTypeProperty = DependencyProperty.Register(
            "CertificateOperation",
            typeof(CertificateOperationType), typeof(CertificateWizardDialog));
    }
}
