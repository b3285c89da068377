/*
 * Code-behind for the NAT traversal page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

public partial class NatTraversal : UserControl
{
    public NatTraversal()
    {
        InitializeComponent();
    }
}
