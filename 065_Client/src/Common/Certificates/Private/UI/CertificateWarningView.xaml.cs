using System.Windows;
using System.Windows.Controls;

namespace Client.Common.Certificates.Private.UI
{
    /// <summary>
    /// Interaction logic for CertificateWarningView.xaml
    /// Handles certificates warnings with generic problems.
    /// </summary>
    public partial class CertificateWarningView : UserControl
    {
        public CertificateWarningView()
        {
            // InitializeComponent loads the XAML markup and must run before any element is used.
            InitializeComponent();
        }
    }
}
