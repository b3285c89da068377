/*
 * Code-behind window for CA settings that only loads its XAML layout.
 */
using System.Windows;

namespace Client.Management.Certificates.GlobalSettings.CA {

    public partial class CASettingsDialog : Window {

        public CASettingsDialog() {
            this.InitializeComponent();
        }
    }
}
