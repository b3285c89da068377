/*
 * Code-behind for the port settings page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

public partial class EnablePorts : UserControl
{
    public EnablePorts()
    {
        InitializeComponent();
    }
}
