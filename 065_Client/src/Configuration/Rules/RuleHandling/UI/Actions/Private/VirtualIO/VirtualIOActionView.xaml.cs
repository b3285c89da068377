/*
 * Code-behind that only loads the XAML-defined layout for the virtual IO action.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.VirtualIO;

/// <inheritdoc cref="VirtualIOActionViewModel"/>
public partial class VirtualIOActionView: UserControl
{
    public VirtualIOActionView()
    {
        InitializeComponent();
    }
}
