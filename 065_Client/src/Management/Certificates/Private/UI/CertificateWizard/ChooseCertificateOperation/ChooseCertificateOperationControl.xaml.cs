/*
 * Code-behind for the choose-operation wizard page; its constructor only calls InitializeComponent
 * to build the visual tree declared in the XAML.
 */
using System.Windows.Controls;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateOperation
{
    /// <summary>
    /// Interaction logic for ChooseCertificateOperationControl.xaml.
    /// </summary>
    public partial class ChooseCertificateOperationControl : UserControl
    {
        public ChooseCertificateOperationControl()
        {
            this.InitializeComponent();
        }
    }
}
