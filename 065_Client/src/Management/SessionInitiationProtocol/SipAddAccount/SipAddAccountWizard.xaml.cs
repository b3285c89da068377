/*
 * Code-behind for the add-accounts wizard window, which SipAddAccountWizardCommand opens modally
 * through the view service together with SipAddAccountWizardViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    /// <summary>
    /// Interaction logic for SipAddAccountWizard.xaml
    /// </summary>
    public partial class SipAddAccountWizard : ChromeWindow
    {
        public SipAddAccountWizard()
        {
            this.InitializeComponent();
        }
    }
}
