using System;
using System.Collections.Generic;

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

            // The entries of a client export's metadata file.
            public DateTime Start { get; set; }

            public DateTime End { get; set; }

            public string Type { get; set; }

            public string Description { get; set; }

            public string ActivationType { get; set; }

            public string GpsCoordinatesOn { get; set; }

            public string GpsCoordinatesOff { get; set; }

            public IEnumerable<object> EventCategories { get; set; }
        }

        /// <summary>
        /// An event at one point in time.
        /// </summary>
        public class PulseEvent
        {
            public string Source { get; set; }

            public string Topic { get; set; }

            public DateTime Time { get; set; }

            // The entries of a client export's metadata file (Name and Description: bookmarks only).
            public string Type { get; set; }

            public string Name { get; set; }

            public string Description { get; set; }
        }
    }
}
