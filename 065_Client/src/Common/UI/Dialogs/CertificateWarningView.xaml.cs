/*
 * Code-behind for the certificate warning user control; the constructor only loads the control's
 * XAML content.
 */
using System.Windows.Controls;

namespace Client.Common.UI.Dialogs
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
