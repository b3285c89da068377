/*
 * Code-behind for a WPF user control whose constructor only loads the control's markup through
 * InitializeComponent; the class adds no logic of its own.
 */
using System.Windows.Controls;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateType
{
    /// <summary>
    /// Interaction logic for ChooseCertificateTypeControl.xaml
    /// </summary>
    public partial class ChooseCertificateTypeControl : UserControl
    {
        public ChooseCertificateTypeControl()
        {
            this.InitializeComponent();
        }
    }
}
