using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls;

/// <summary>
/// Interaction logic for TriggerPeriodUpDownControl.xaml
/// </summary>
public partial class TriggerPeriodUpDownControl : Grid
{
    /// <summary>
    /// Only loads the XAML, which hosts a single NumericUpDownControl.
    /// </summary>
    public TriggerPeriodUpDownControl()
    {
        InitializeComponent();
    }
}
