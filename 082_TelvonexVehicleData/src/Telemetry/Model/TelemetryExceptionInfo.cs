/*
 * Per-error tally: how often it occurred and the messages collected.
 */
using System.Collections.Generic;

namespace Telvonex.Vehicle.Data.Telemetry.Model {
    public class TelemetryExceptionInfo {
        public int Count { get; set; }
        public List<string> Messages { get; set; } = new List<string>();
    }
}
