/*
 * Static front over one shared TelemetryInstance. The constructor creates and enables that
 * instance. The static Event and Exception methods turn enum-keyed property maps into string keys,
 * send, and flush after every call. A later constructor call replaces the shared instance.
 */
namespace Setup.SendTelemetry.Telemetry
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Telvonex.Telemetry;
    using CustomExceptions;

    [RequiresUnreferencedCode("Application.Insights can break when trimming.")]
    internal class Telemetry
    {
        /// <summary>
        /// Static, so it is shared by all Telemetry objects and stays null until the first
        /// constructor call.
        /// </summary>
        private static TelemetryInstance telemetryInstance;

        public Telemetry(ITelemetryContext telemetryContext)
        {
            telemetryInstance = new TelemetryInstance(telemetryContext);
            // Built only once the user's consent (IsTelemetryAllowed) is checked, so it sends from the start.
            telemetryInstance.Enable();
        }

        private static bool IsInitialized => telemetryInstance != null;

        public static void Exception(TelemetryCategory telemetryCategory, string errorName, IDictionary<TelemetryErrorProperty, string> properties = null, bool isFatal = false)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Telemetry is not Initialized");
            }

            // Keys become their enum names, so TelemetryErrorProperty.Action becomes "Action"; a
            // null map is passed on as null.
            Dictionary<string, string> keyValuePairs = properties != null ? properties.ToDictionary(x => x.Key.ToString(), x => x.Value) : null;

            // The error is sent as a new MsiException built from the error name; no thrown
            // exception is captured.
            MsiException msiException = new(errorName);

            telemetryInstance.Exception(telemetryCategory.ToString(), msiException, isFatal, keyValuePairs);
            // Flush runs after every single call instead of once at the end.
            telemetryInstance?.Flush();
        }

        public static void Event(TelemetryCategory telemetryCategory, string eventName, IDictionary<TelemetryProperty, string> properties = null)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Telemetry is not Initialized");
            }

            Dictionary<string, string> keyValuePairs = properties != null ? properties.ToDictionary(x => x.Key.ToString(), x => x.Value) : null;

            telemetryInstance.Event(telemetryCategory.ToString(), eventName, keyValuePairs);
            telemetryInstance?.Flush();
        }
    }
}
