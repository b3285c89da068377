/*
 * Code-behind for the certificate panel; it only loads the XAML markup.
 */
namespace ServiceControl.UI.Certificate
{
    using System.Windows.Controls;

    public partial class CertificateControlView : UserControl
    {
        public CertificateControlView()
        {
            InitializeComponent();
        }
    }
}
