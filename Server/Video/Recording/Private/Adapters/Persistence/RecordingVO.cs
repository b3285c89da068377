namespace Server.Video.Recording.Private.Adapters.Persistence
{
    using System;

    /// <summary>A stored recording.</summary>
    public class RecordingVO
    {
        /// <summary>The stop time of a recording still in progress.</summary>
        public static readonly DateTime NoStopTime = DateTime.MaxValue;

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; } = NoStopTime;
    }
}
