/*
 * Dialog state for picking one or more time ranges: a title, plus a collection that the caller
 * fills before showing the dialog and reads back after OK.
 */
using System.Linq;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Schedules
{
    public class TimeRangePickerDialogViewModel : DialogViewModelBase
    {
        public TimeRangePickerDialogViewModel(string title)
        {
            Title = title;
            TimeRanges = new ConcurrentObservableCollection<TimeRangeModel>();
        }

        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        public ConcurrentObservableCollection<TimeRangeModel> TimeRanges
        {
            get => Get<ConcurrentObservableCollection<TimeRangeModel>>();
            set => Set(value);
        }

        /// <summary>
        /// OK is enabled only while every range reports valid. An empty collection passes All, so
        /// OK stays enabled with no ranges.
        /// </summary>
        protected override bool OnOkCanExecute(object parameter)
        {
            return TimeRanges.All(tr => tr.IsValid());
        }
    }
}
