/*
 * Shared, mutable tallies of forwarded events and recorded errors. The event services increment
 * them, and TelemetryService reads them, sends them and resets them.
 */
using System.Collections.Generic;

namespace Telvonex.Vehicle.Data.Telemetry.Model {
    public class TelemetryData {
        public TelemetryData() {
            Exceptions = new Dictionary<string, TelemetryExceptionInfo>();
        }
        
        public int NumberOfLicensePlateEvents { get; set; }

        public int NumberOfSpeedMonitorEvents { get; set; }

        /// <summary>
        /// TelemetryService reads each key as the error's stack trace. It replaces the whole
        /// dictionary under TelemetryDataExtensions.dictionaryLock.
        /// </summary>
        public Dictionary<string, TelemetryExceptionInfo> Exceptions { get; set; }
    }
}
