/*
 * Code-behind for the embedded certificate warning control; the constructor only loads its XAML
 * markup.
 */
using System.Windows.Controls;

namespace Client.Application.LogOn.CertificateValidation.Private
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
