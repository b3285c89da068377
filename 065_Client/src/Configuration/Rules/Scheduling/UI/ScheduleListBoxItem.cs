/*
 * List box item that holds one schedule slot: a start time, a length in seconds and an index.
 * EndTime is computed from the start time and length.
 */
using System;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Scheduling.UI
{
    public class ScheduleListBoxItem : ListBoxItem
    {
        private DateTime startTime;
        private long lengthInSeconds;
        private int index;

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }
        public long LengthInSeconds
        {
            get { return lengthInSeconds; }
            set { lengthInSeconds = value; }
        }
        public DateTime EndTime
        {
            get
            {
                // Rebuilding from the date and time parts drops fractions of a second and leaves
                // Kind unspecified. For example, a start of 10:00:00.750 with a length of 90 gives
                // 10:01:30.000.
                var reallyStart = new DateTime(startTime.Year, startTime.Month, startTime.Day, startTime.Hour, startTime.Minute, startTime.Second);
                return reallyStart.AddSeconds(lengthInSeconds);
            }
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
    }
}
