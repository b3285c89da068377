namespace Client.Configuration.Rules.Scheduling.UI;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for SchedulePage.xaml
/// </summary>
public partial class SchedulePage : UserControl
{
    /// <summary>
    /// Empty user control; InitializeComponent only loads SchedulePage.xaml.
    /// </summary>
    public SchedulePage()
    {
        InitializeComponent();
    }
}
