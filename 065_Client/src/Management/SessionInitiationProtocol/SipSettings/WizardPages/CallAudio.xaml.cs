/*
 * Code-behind for the call audio wizard page view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    public partial class CallAudio : UserControl
    {
        public CallAudio()
        {
            InitializeComponent();
        }
    }
}
