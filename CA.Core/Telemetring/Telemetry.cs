using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;

namespace CA.Core.Telemetring
{
    /// <summary>
    /// Usage and error events of the ACM products. Nothing leaves this machine: events are written to the debug
    /// log while telemetry is enabled (Enable/Disable).
    /// </summary>
    public class Telemetry
    {
        private static readonly ILog TelemetryLog = Log.Create("Telemetry");

        public static bool IsEnabled { get; private set; }

        public static void Enable()
        {
            IsEnabled = true;
        }

        public static void Disable()
        {
            IsEnabled = false;
        }

        public static void Event(TelemetryCategory category, string name, IDictionary<TelemetryProperty, string> properties = null)
        {
            if (!IsEnabled)
                return;

            var values = properties == null ? string.Empty : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            TelemetryLog.Debug("Event {0}.{1}{2}", category, name, values);
        }

        /// <summary>
        /// An event whose properties are named by the caller (free keys, not <see cref="TelemetryProperty"/>). The
        /// hashing, rate limit and installation key options concern sending; nothing is sent here.
        /// </summary>
        public static void EventDynamicKey(TelemetryCategory category, string name, IDictionary<string, string> properties, bool isHashNeeded = true, bool rateLimit = true, bool useInstallationKey = true)
        {
            if (!IsEnabled)
                return;

            var values = properties == null ? string.Empty : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            TelemetryLog.Debug("Event {0}.{1}{2}", category, name, values);
        }

        public static void FatalException(TelemetryCategory category, Exception exception)
        {
            if (!IsEnabled)
                return;

            TelemetryLog.Debug("Fatal exception {0}: {1}", category, exception?.GetType().FullName);
        }
    }
}
