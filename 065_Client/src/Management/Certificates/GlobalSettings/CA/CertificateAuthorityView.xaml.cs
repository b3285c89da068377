/*
 * Code-behind for the certificate authority settings view that only builds its XAML-defined
 * component tree.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.CA
{
    public partial class CertificateAuthorityView : UserControl
    {
        public CertificateAuthorityView()
        {
            InitializeComponent();
        }
    }
}
