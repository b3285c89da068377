using System.Windows;

namespace Client.Management.Certificates.GlobalSettings.Certificate {

    public partial class CertificateSettingsDialog : Window {

        /// <summary>
        /// Code-behind only; all state and commands live in the view model bound as this window's
        /// data context.
        /// </summary>
        public CertificateSettingsDialog() {
            this.InitializeComponent();
        }
    }
}
