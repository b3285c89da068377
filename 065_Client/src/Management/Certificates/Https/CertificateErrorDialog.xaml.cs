using System.Windows;

namespace Client.Management.Certificates.Https {

    public partial class CertificateErrorDialog : Window {

        /// <summary>
        /// Code-behind only; all state and commands live in the view model bound as this window's
        /// data context.
        /// </summary>
        public CertificateErrorDialog() {
            this.InitializeComponent();
        }
    }
}
