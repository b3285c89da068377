/*
 * Code-behind for the 802.1x certificate view; the constructor only builds the XAML-defined
 * controls.
 */
using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.Dot1X
{
    /// <summary>
    /// Interaction logic for CertificateDot1XView.xaml
    /// </summary>
    public partial class CertificateDot1XView : UserControl
    {
        public CertificateDot1XView()
        {
            InitializeComponent();
        }
    }
}
