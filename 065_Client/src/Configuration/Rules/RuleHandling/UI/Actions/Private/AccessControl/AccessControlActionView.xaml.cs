/*
 * Code-behind for the access-control action view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.AccessControl;

public partial class AccessControlActionView : UserControl
{
    public AccessControlActionView()
    {
        InitializeComponent();
    }
}
