using System.Linq;
using System.Windows.Controls;

namespace Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;

/// <summary>
/// Interaction logic for TimeSlotView.xaml
/// </summary>
public partial class TimeSlotView : UserControl
{
    /// <summary>
    /// Loads the XAML.
    /// </summary>
    public TimeSlotView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The selected ranges are the ones the row's edit and delete commands act on.
    /// </summary>
    private void OnTimeRangesSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is TimeSlotViewModel viewModel)
        {
            viewModel.HoveredTimeRanges.Clear();
            viewModel.HoveredTimeRanges.AddRange(((ListBox)sender).SelectedItems.Cast<Models.TimeRangeModel>());
        }
    }
}
