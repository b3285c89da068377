/*
 * Code-behind for the name-mismatch help dialog; it only builds the XAML-defined view.
 */
using System.Windows;

namespace Client.Common.Certificates.Private.UI.NameMismatch
{
    public partial class CertificateNameMismatchHelpDialogView
    {
        public CertificateNameMismatchHelpDialogView()
        {
            InitializeComponent();
        }
    }
}
