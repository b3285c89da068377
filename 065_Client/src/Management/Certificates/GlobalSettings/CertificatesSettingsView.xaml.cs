/*
 * Code-behind for a WPF user control whose constructor only loads the content declared in its
 * XAML.
 */
namespace Client.Management.Certificates.GlobalSettings
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CertificatesSettingsView.xaml
    /// </summary>
    public partial class CertificatesSettingsView : UserControl
    {
        public CertificatesSettingsView()
        {
            // Builds the XAML-declared controls; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
