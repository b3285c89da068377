namespace Client.Configuration.Rules.Scheduling.UI;

using Client.Common.RenderWindow;

/// <summary>
/// Interaction logic for ScheduleEditorDialog.xaml
/// </summary>
public partial class ScheduleEditorDialog : ChromeWindow
{
    /// <summary>
    /// Has no logic of its own; SchedulePageViewModel opens it through ShowDialog.
    /// </summary>
    public ScheduleEditorDialog()
    {
        InitializeComponent();
    }
}
