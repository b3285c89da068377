namespace Server.Video.Recording.TimeUtility
{
    using System;

    /// <summary>A span of time from Start to Stop.</summary>
    public class TimeInterval
    {
        public TimeInterval(DateTime start, DateTime stop)
        {
            Start = start;
            Stop = stop;
        }

        public DateTime Start { get; }

        public DateTime Stop { get; }
    }
}
