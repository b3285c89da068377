/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Live;

public partial class LiveViewActionView : UserControl
{
    public LiveViewActionView()
    {
        InitializeComponent();
    }
}
