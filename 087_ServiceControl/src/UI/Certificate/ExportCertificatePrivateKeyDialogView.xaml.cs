/*
 * Code-behind for the private-key export dialog window; it only loads the XAML.
 */
namespace ServiceControl.UI.Certificate
{
    using System.Windows;

    public partial class ExportCertificatePrivateKeyDialogView : Window
    {
        public ExportCertificatePrivateKeyDialogView()
        {
            InitializeComponent();
        }
    }
}
