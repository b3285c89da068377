/*
 * Code-behind for the browse-for-certificate wizard page; its constructor only calls
 * InitializeComponent to build the visual tree declared in the XAML.
 */
using System.Windows.Controls;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.BrowseForCertificate
{
    /// <summary>
    /// Interaction logic for BrowseForCertificateControl.xaml.
    /// </summary>
    public partial class BrowseForCertificateControl : UserControl
    {
        public BrowseForCertificateControl()
        {
            this.InitializeComponent();
        }
    }
}
