namespace Client.Common.UI.Controls.DateTimePicker
{
    using System;

    /// <summary>
    /// A start and an end time, as picked in a date-time interval selector.
    /// </summary>
    public class DateTimeInterval
    {
        public DateTimeInterval(DateTime startDateTime, DateTime endDateTime)
        {
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
        }

        public DateTime StartDateTime { get; }

        public DateTime EndDateTime { get; }

        public DateTimeInterval ToUniversalTime()
        {
            return new DateTimeInterval(StartDateTime.ToUniversalTime(), EndDateTime.ToUniversalTime());
        }

        public DateTimeInterval ToLocalTime()
        {
            return new DateTimeInterval(StartDateTime.ToLocalTime(), EndDateTime.ToLocalTime());
        }
    }
}
