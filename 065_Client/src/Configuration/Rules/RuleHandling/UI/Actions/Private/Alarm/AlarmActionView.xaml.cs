/*
 * Code-behind for the alarm action view, loading only its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Alarm;

public partial class AlarmActionView : UserControl
{
    public AlarmActionView()
    {
        InitializeComponent();
    }
}
