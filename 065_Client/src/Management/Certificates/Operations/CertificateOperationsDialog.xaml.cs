/*
 * Code-behind for the certificate operations window. It only loads the layout defined in XAML.
 */
using Client.Common.RenderWindow;

namespace Client.Management.Certificates.Operations
{
public partial class CertificateOperationsDialog : ChromeWindow
{
    public CertificateOperationsDialog()
    {
        InitializeComponent();
    }
}
}
