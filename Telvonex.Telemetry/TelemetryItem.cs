using System;
using System.Collections.Generic;

namespace Telvonex.Telemetry
{
    /// <summary>
    /// One event or exception as it is queued and sent.
    /// </summary>
    public class TelemetryItem
    {
        public string Kind { get; set; }

        public string Category { get; set; }

        public string Name { get; set; }

        public bool IsFatal { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
