using System.Windows.Controls;

namespace Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;

/// <summary>
/// Interaction logic for TimeSlotView.xaml
/// </summary>
public partial class TimeSlotView : UserControl
{
    /// <summary>
    /// Only loads the XAML; no logic is kept in code-behind.
    /// </summary>
    public TimeSlotView()
    {
        InitializeComponent();
    }
}
