using System;
using System.Collections.Generic;
using System.Linq;
using CA.Core.Telemetering.Models;
using Telvonex.Core.Logging;

namespace CA.Core.Telemetering
{
    /// <summary>
    /// Usage and error events of the product. Nothing leaves this machine: events are written to the debug log,
    /// and only while telemetry is enabled. The program resolves one instance early; it takes the user's consent
    /// from the registry.
    /// </summary>
    public class Telemetry
    {
        private static readonly ILog TelemetryLog = Log.Create("Telemetry");

        public Telemetry(ITelemetryRegistryIO telemetryRegistryIO)
        {
            IsEnabled = telemetryRegistryIO.GetTelemetryEnabled();
        }

        public static bool IsEnabled { get; set; } = true;

        public static void PageView(string pageName, object source = null, object type = null, string action = null, object extraValue = null)
        {
            if (!IsEnabled)
                return;

            TelemetryLog.Debug("Page view {0} ({1}, {2}, {3}, {4})", pageName, source, type, action, extraValue);
        }

        public static void PageView(string pageName, string pageParentName, string controlName, string action, string valueName)
        {
            PageView(pageName, (object)pageParentName, controlName, action, valueName);
        }

        public static void Event(TelemetryCategory category, string name, TelemetryProperties properties = null, bool flush = false)
        {
            if (!IsEnabled)
                return;

            TelemetryLog.Debug("Event {0}.{1}{2}", category, name, Format(properties));
        }

        public static void Event(TelemetryCategory category, string name, TelemetryProperties properties, bool flush, bool forceSend)
        {
            Event(category, name, properties, flush);
        }

        public static void SendRecord(TelemetryRecord record, bool flush = false)
        {
            Event(record.Category, record.Label, record.Properties, flush);
        }

        /// <summary>
        /// Sends a batch of records that belong together; the id names the batch in the log.
        /// </summary>
        public static void SendEntities(IEnumerable<TelemetryRecord> records, bool flush, string id)
        {
            if (!IsEnabled)
                return;

            foreach (var record in records)
            {
                TelemetryLog.Debug("Record {0} of {1}", record.Label, id);
                SendRecord(record, flush);
            }
        }

        public static void Exception(TelemetryCategory category, Exception exception, TelemetryProperties properties = null)
        {
            if (!IsEnabled)
                return;

            TelemetryLog.Debug("Exception {0}: {1}{2}", category, exception?.GetType().FullName, Format(properties));
        }

        public static void FatalException(TelemetryCategory category, Exception exception, TelemetryProperties properties = null, bool flush = true)
        {
            if (!IsEnabled)
                return;

            TelemetryLog.Debug("Fatal exception {0}: {1}{2}", category, exception?.GetType().FullName, Format(properties));
        }

        private static string Format(TelemetryProperties properties)
        {
            if (properties == null || properties.Count == 0)
                return string.Empty;

            return " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
        }
    }
}
