/*
 * Code-behind for the SIP settings wizard dialog window; it only loads the XAML-defined layout.
 */
using Client.Common.RenderWindow;

namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    /// <summary>
    /// Interaction logic for SipConfigurationWizard.xaml
    /// </summary>
    internal partial class SipConfigurationWizard : ChromeWindow
    {
        public SipConfigurationWizard()
        {
            InitializeComponent();
        }
    }
}
