/*
 * Code-behind for the HTTPS certificate view; the constructor only builds the XAML-defined
 * controls.
 */
using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.Https
{
    /// <summary>
    /// Interaction logic for CertificateHttpsView.xaml
    /// </summary>
    public partial class CertificateHttpsView : UserControl
    {
        public CertificateHttpsView()
        {
            InitializeComponent();
        }
    }
}
