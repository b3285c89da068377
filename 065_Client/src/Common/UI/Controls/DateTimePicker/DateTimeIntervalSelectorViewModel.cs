namespace Client.Common.UI.Controls.DateTimePicker
{
    using System;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Start and end of a search interval (local time); valid while the start is before the end.
    /// </summary>
    public class DateTimeIntervalSelectorViewModel : ViewModelBase, IDateTimeIntervalSelectorViewModel
    {
        /// <summary>
        /// Today, from midnight to midnight.
        /// </summary>
        public DateTimeIntervalSelectorViewModel()
            : this(DateTime.Now.Date, DateTime.Now.Date.AddDays(1))
        {
        }

        public DateTimeIntervalSelectorViewModel(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate
        {
            get => Get<DateTime>();
            set
            {
                if (Set(value))
                {
                    OnPropertyChanged(nameof(SelectedInterval));
                }
            }
        }

        public DateTime EndDate
        {
            get => Get<DateTime>();
            set
            {
                if (Set(value))
                {
                    OnPropertyChanged(nameof(SelectedInterval));
                }
            }
        }

        public DateTimeInterval SelectedInterval
        {
            get => new DateTimeInterval(StartDate, EndDate);
            set
            {
                StartDate = value.StartDateTime;
                EndDate = value.EndDateTime;
            }
        }

        protected override bool OnValidate()
        {
            return base.OnValidate() && StartDate < EndDate;
        }
    }
}
