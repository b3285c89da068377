/*
 * A dialog window and its view model for picking time ranges. The caller fills TimeRanges before
 * showing the dialog and reads them back after OK, and OK is enabled only while every range
 * reports itself valid.
 */
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.RenderWindow;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;

/// <summary>
/// Interaction logic for TimeRangePickerDialog.xaml
/// </summary>
public partial class TimeRangePickerDialog : ChromeWindow
{
    public TimeRangePickerDialog()
    {
        InitializeComponent();
    }
}

public class TimeRangePickerDialogViewModel : DialogViewModelBase
{
    public TimeRangePickerDialogViewModel(string title, bool isEdit)
    {
        Title = title;
        IsEdit = isEdit;
        TimeRanges = new ConcurrentObservableCollection<TimeRangeModel>();
        DeleteTimeRangeCommand = new RelayCommand(DeleteTimeRange);
    }

    public ICommand DeleteTimeRangeCommand { get; }

    public string Title
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsEdit
    {
        get => Get<bool>();
        set => Set(value);
    }

    public ConcurrentObservableCollection<TimeRangeModel> TimeRanges
    {
        get => Get<ConcurrentObservableCollection<TimeRangeModel>>();
        set => Set(value);
    }

    /// <summary>
    /// Empties the list, then confirms through OK, so the caller reads back no ranges. An empty
    /// list also passes the All check in OnOkCanExecute, since All is true on an empty sequence.
    /// </summary>
    public void DeleteTimeRange()
    {
        TimeRanges.Clear();
        OkCommand.Execute(this);
    }

    protected override bool OnOkCanExecute(object parameter)
    {
        return TimeRanges.All(tr => tr.IsValid());
    }
}
