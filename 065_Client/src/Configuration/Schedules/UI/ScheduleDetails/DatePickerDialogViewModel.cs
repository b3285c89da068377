using System;
using System.Linq;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Schedules.UI.ScheduleDetails;

/// <summary>
/// Dialog state for choosing the start and end dates of a day schedule range. Both dates are kept
/// in whole days and never cross: moving one past the other pulls the other along.
/// </summary>
public class DatePickerDialogViewModel : DialogViewModelBase
{
    public DatePickerDialogViewModel(string title, DayTimeSlotModel dayTimeSlot, IConcurrentObservableCollection<TimeSlotModel> allTimeSlots)
    {
        Title = title;
        AllTimeSlots = allTimeSlots;
        // Time of day is dropped so the range checks and the duplicate check in OnOkCanExecute
        // compare whole days only.
        StartDate = dayTimeSlot.StartDate.Date;
        EndDate = dayTimeSlot.EndDate.Date;
        DisplayStartDate = dayTimeSlot.StartDate.Date;
        DisplayEndDate = dayTimeSlot.EndDate.Date;
        TodayDate = DateTime.Today;
    }

    public DateTime TodayDate { get; }

    public string Title { get => Get<string>(nameof(Title)); set => Set(value, nameof(Title)); }

    public IConcurrentObservableCollection<TimeSlotModel> AllTimeSlots { get; }

    public DateTime StartDate
    {
        get => Get<DateTime>(nameof(StartDate));
        set
        {
            Set(value, nameof(StartDate));
            ValidateEndDate();
        }
    }

    public DateTime EndDate
    {
        get => Get<DateTime>(nameof(EndDate));
        set
        {
            Set(value, nameof(EndDate));
            ValidateStartDate();
        }
    }

    public DateTime DisplayStartDate { get => Get<DateTime>(nameof(DisplayStartDate)); set => Set(value, nameof(DisplayStartDate)); }

    public DateTime DisplayEndDate { get => Get<DateTime>(nameof(DisplayEndDate)); set => Set(value, nameof(DisplayEndDate)); }

    /// <summary>
    /// OK stays disabled while any existing day slot already has exactly this start and end date,
    /// so the same range cannot be added twice.
    /// </summary>
    protected override bool OnOkCanExecute(object parameter) =>
        !AllTimeSlots.OfType<DayTimeSlotModel>().Any(slot => slot.StartDate.Date == StartDate.Date && slot.EndDate.Date == EndDate.Date);

    /// <summary>
    /// When the StartDate is way after the EndDate, we need to go back to
    /// a valid value somewhere in the time span.
    /// </summary>
    private void ValidateEndDate()
    {
        // Example: with the end on the 5th, picking a start of the 10th moves the end and its
        // shown month to the 10th. Setting EndDate then runs ValidateStartDate, which finds
        // nothing to change, so the calls stop there.
        if (StartDate > EndDate)
        {
            EndDate = DisplayEndDate = StartDate;
        }
    }

    /// <summary>
    /// When the EndDate is way before the StartDate, we need to go back to
    /// a valid value somewhere in the time span.
    /// </summary>
    private void ValidateStartDate()
    {
        if (EndDate < StartDate)
        {
            StartDate = DisplayStartDate = EndDate;
        }
    }
}
