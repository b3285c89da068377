/*
 * Code-behind for the generic certificate warning dialog; it only builds the XAML-defined view.
 */
using System.Windows;

namespace Client.Common.Certificates.Private.UI.Generic
{
    public partial class CertificateGenericWarningDialogView
    {
        public CertificateGenericWarningDialogView()
        {
            InitializeComponent();
        }
    }
}
