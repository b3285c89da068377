using Client.Common.RenderWindow;

namespace Client.Management.Certificates.Inventory;

/// <summary>
/// Interaction logic for CertificateDetailsDialog.xaml
/// </summary>
public partial class CertificateDetailsDialog : ChromeWindow
{
    public CertificateDetailsDialog()
    {
        // Loads the layout defined in XAML; this dialog has no further code-behind logic.
        InitializeComponent();
    }
}
