/*
 * Holds a local start and end date and time for a range dialog and keeps both ends at or before
 * the current moment, with the start no later than the end. Each date or time setter stores the
 * value as is when pauseUpdates is set or the value is unchanged. Otherwise it clamps a future
 * moment to now and then moves the opposite end if the range became inverted. pauseUpdates keeps a
 * setter that writes its partner part from setting off that partner's own clamping. The UTC
 * properties convert through local time, and OK is enabled only while both valid flags, which the
 * view sets, are true.
 */
using System;
using System.Windows;
using Telvonex.UI.Mvvm;
using CA.Core.Diagnostics;
using Client.Common.RenderWindow;

namespace Client.Recordings.ExternalData.Private
{
    class DateTimeRangePickerDialogViewModel : DialogViewModelBase, IDateTimeRangePickerDialogViewModel
    {
        /// <summary>
        /// While true, the four date and time setters store raw values and skip clamping and
        /// cross-checks.
        /// </summary>
        bool pauseUpdates;

        public DateTimeRangePickerDialogViewModel()
        {
            pauseUpdates = false;
        }

        public DateTime StartDateLocal
        {
            get => Get<DateTime>();
            set
            {
                if (pauseUpdates || StartDateLocal == value)
                {
                    Set(value);
                    return;
                }

                var now = DateTime.Now;
                // Example: at 14:00 today, choosing tomorrow with a start time of 09:00 gives
                // tomorrow 09:00, which is later than now, so the date becomes today and the time
                // becomes 14:00.
                if (value + StartTimeLocal > now)
                {
                    // Set before writing StartTimeLocal so that its setter only stores now's time
                    // of day and does not clamp again.
                    pauseUpdates = true;
                    Set(now.Date);
                    StartTimeLocal = now.TimeOfDay;
                }
                else
                {
                    Set(value);
                }

                // If the value was clamped, pauseUpdates is still true here, so a shifted end is
                // stored raw. Otherwise the end setters run in full and may clamp the end to now.
                ValidateLocalEndDateTime();
                pauseUpdates = false;
            }
        }

        public DateTime EndDateLocal
        {
            get => Get<DateTime>();
            set
            {
                if (pauseUpdates || EndDateLocal == value)
                {
                    Set(value);
                    return;
                }

                var now = DateTime.Now;
                if (value + EndTimeLocal > now)
                {
                    pauseUpdates = true;
                    Set(now.Date);
                    EndTimeLocal = now.TimeOfDay;
                }
                else
                {
                    Set(value);
                }

                // Mirrors the start setter but pulls the start back when the end moves before it.
                ValidateLocalStartDateTime();
                pauseUpdates = false;
            }
        }

        public TimeSpan StartTimeLocal
        {
            get => Get<TimeSpan>();
            set
            {
                if (pauseUpdates || StartTimeLocal == value)
                {
                    Set(value);
                    return;
                }

                var now = DateTime.Now;
                if (StartDateLocal + value > now)
                {
                    pauseUpdates = true;
                    StartDateLocal = now.Date;
                    Set(now.TimeOfDay);
                }
                else
                {
                    Set(value);
                }

                ValidateLocalEndDateTime();
                pauseUpdates = false;
            }
        }

        public bool IsStartTimeLocalValid
        {
            get => Get<bool>();
            set => Set(value);
        }

        public TimeSpan EndTimeLocal
        {
            get => Get<TimeSpan>();
            set
            {
                if (pauseUpdates || EndTimeLocal == value)
                {
                    Set(value);
                    return;
                }

                var now = DateTime.Now;
                if (EndDateLocal + value > now)
                {
                    pauseUpdates = true;
                    EndDateLocal = now.Date;
                    Set(now.TimeOfDay);
                }
                else
                {
                    Set(value);
                }

                ValidateLocalStartDateTime();
                pauseUpdates = false;
            }
        }

        public bool IsEndTimeLocalValid
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Upper limit for the calendar: tomorrow at 23:59; for example, on 5 March it is 6 March
        /// 23:59.
        /// </summary>
        public DateTime CalendarEndDate => DateTime.Now.Date.AddDays(1).AddHours(23).AddMinutes(59);

        /// <summary>
        /// The calendar has no lower limit.
        /// </summary>
        public DateTime CalendarStartDate => DateTime.MinValue;

        public DateTime DisplayStartDate
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public DateTime DisplayEndDate
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public DateTime StartDateTimeUtc
        {
            get => (StartDateLocal.Date + StartTimeLocal).ToUniversalTime();
            set
            {
                // Writes both parts with pauseUpdates set, so the given moment is taken as is,
                // with no clamping to now and no range check. DisplayStartDate also moves so the
                // calendar shows that date.
                pauseUpdates = true;
                var dateTimeLocal = value.ToLocalTime();
                StartDateLocal = DisplayStartDate = dateTimeLocal.Date;
                StartTimeLocal = dateTimeLocal.TimeOfDay;
                pauseUpdates = false;
            }
        }

        public DateTime EndDateTimeUtc
        {
            get => (EndDateLocal.Date + EndTimeLocal).ToUniversalTime();
            set
            {
                pauseUpdates = true;
                var dateTimeLocal = value.ToLocalTime();
                EndDateLocal = DisplayEndDate = dateTimeLocal.Date;
                EndTimeLocal = dateTimeLocal.TimeOfDay;
                pauseUpdates = false;
            }
        }

        DateTime StartDateTimeLocal => StartDateLocal.Date + StartTimeLocal;

        DateTime EndDateTimeLocal => EndDateLocal.Date + EndTimeLocal;

        /// <summary>
        /// OK is only possible while both time texts are valid.
        /// </summary>
        protected override bool OnOkCanExecute(object parameter) => IsStartTimeLocalValid && IsEndTimeLocalValid;

        /// <summary>
        /// Example: start 10 May 15:00 and end 9 May 08:00 give a new end of 11 May 15:00, the day
        /// after the start at the same time of day.
        /// </summary>
        void ValidateLocalEndDateTime()
        {
            var start = StartDateTimeLocal;
            var end = EndDateTimeLocal;

            if (start > end)
            {
                EndDateLocal = DisplayEndDate = start.Date.AddDays(1);
                EndTimeLocal = start.TimeOfDay;
            }
        }

        /// <summary>
        /// Example: end 9 May 08:00 and start 10 May 15:00 give a new start of 8 May 08:00, the day
        /// before the end.
        /// </summary>
        void ValidateLocalStartDateTime()
        {
            var start = StartDateTimeLocal;
            var end = EndDateTimeLocal;

            if (end < start)
            {
                StartDateLocal = DisplayStartDate = end.Date.AddDays(-1);
                StartTimeLocal = end.TimeOfDay;
            }
        }
    }
}
