/*
 * Window opened by the remove-account command; its constructor only loads the XAML layout.
 */
using Client.Common.RenderWindow;

namespace Client.Management.SessionInitiationProtocol.SipRemoveAccount;

public partial class SipRemoveAccountWizard : ChromeWindow
{
    public SipRemoveAccountWizard()
    {
        InitializeComponent();
    }
}
