/*
 * Code-behind for the name-mismatch warning dialog; it only builds the XAML-defined view.
 */
using System.Windows;

namespace Client.Common.Certificates.Private.UI.NameMismatch
{
    public partial class CertificateNameMismatchWarningDialogView
    {
        public CertificateNameMismatchWarningDialogView()
        {
            InitializeComponent();
        }
    }
}
