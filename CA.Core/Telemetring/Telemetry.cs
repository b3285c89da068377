using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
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

        /// <summary>
        /// SHA-256 hex of the text salted with this machine's name, so equal values from different
        /// machines give different hashes.
        /// </summary>
        public static string ComputeHash(string value)
        {
            return ComputeHashMachineIndependent(Environment.MachineName + value);
        }

        /// <summary>
        /// SHA-256 hex (lower case) of the UTF-8 text, the same on every machine.
        /// </summary>
        public static string ComputeHashMachineIndependent(string value)
        {
            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        public static void FatalException(TelemetryCategory category, Exception exception)
        {
            if (!IsEnabled)
                return;

            TelemetryLog.Debug("Fatal exception {0}: {1}", category, exception?.GetType().FullName);
        }
    }
}
