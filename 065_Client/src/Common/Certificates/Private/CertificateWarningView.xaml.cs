/*
 * Code-behind for the embeddable certificate warning control. It only initialises its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.Certificates.Private
{
    /// <summary>
    /// Interaction logic for CertificateWarningView.xaml
    /// </summary>
    public partial class CertificateWarningView : UserControl
    {
        public CertificateWarningView()
        {
            InitializeComponent();
        }
    }
}
