using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The event entries of the metadata JSON written beside an export.
    /// </summary>
    public static class MetadataJson
    {
        /// <summary>
        /// An event with a start and an end.
        /// </summary>
        public class DurationEvent
        {
            public string Source { get; set; }

            public string Topic { get; set; }

            public DateTime StartTime { get; set; }

            public DateTime? StopTime { get; set; }
        }

        /// <summary>
        /// An event at one point in time.
        /// </summary>
        public class PulseEvent
        {
            public string Source { get; set; }

            public string Topic { get; set; }

            public DateTime Time { get; set; }
        }
    }
}
