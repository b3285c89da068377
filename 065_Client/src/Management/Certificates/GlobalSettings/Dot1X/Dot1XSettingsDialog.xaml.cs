using System.Windows;

namespace Client.Management.Certificates.GlobalSettings.Dot1X {

    public partial class Dot1XSettingsDialog : Window {

        /// <summary>
        /// Code-behind only; all state and commands live in the view model bound as this window's
        /// data context.
        /// </summary>
        public Dot1XSettingsDialog() {
            this.InitializeComponent();
        }
    }
}
