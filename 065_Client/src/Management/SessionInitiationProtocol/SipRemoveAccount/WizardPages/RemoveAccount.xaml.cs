/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;
namespace Client.Management.SessionInitiationProtocol.SipRemoveAccount.WizardPages
{
    public partial class RemoveAccount : UserControl
    {
        public RemoveAccount()
        {
            InitializeComponent();
        }
    }
}
