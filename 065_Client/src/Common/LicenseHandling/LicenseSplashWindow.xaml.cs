/*
 * Window for the license splash that, on construction, activates itself, toggles Topmost on and
 * off to come in front, and then takes focus.
 */
using System.Windows;
using System.Windows.Interop;

namespace Client.Common.LicenseHandling
{
    public partial class LicenseSplashWindow : Window
    {
        public LicenseSplashWindow()
        {
            InitializeComponent();
            BringLicenseWindowToFront();
        }

        private void BringLicenseWindowToFront()
        {
            Activate();
            Topmost = true; // important
            Topmost = false; // important
            Focus();         // important
        }
    }
}
