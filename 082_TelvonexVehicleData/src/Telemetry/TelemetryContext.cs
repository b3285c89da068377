/*
 * Supplies fixed telemetry settings for the vehicle data component: the endpoint key, identity
 * strings, a message limiter of 150 messages per minute, and an initially empty custom property
 * map.
 */
using System;
using System.Collections.Generic;
using Telvonex.Telemetry;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Vehicle.Data.Telemetry
{
    [SingleInstance]
    /// <summary>
    /// Configures endpoint (instrumentation key) and telemetry properties such as user, session, operating system, etc.
    /// </summary>
    public class TelemetryContext : ITelemetryContext
    {
        private static readonly string JalnenorInsightsInstrumentationKey = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Get-only, so callers can add or change entries but cannot replace the dictionary.
        /// </summary>
        public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Reads the user id from configuration, so a null configuration throws
        /// NullReferenceException, and each constructed instance gets a fresh random session id.
        /// </summary>
        public TelemetryContext(Configuration configuration)
        {
            InstrumentationKey = JalnenorInsightsInstrumentationKey;

            SessionId = Guid.NewGuid().ToString();
            UserId = configuration.TelemetryUserId;

            UserAgent = "Telvonex Vehicle Data Component";
            ProductVersion = "Telvonex Vehicle Data Component";
            OperatingSystem = "Win OS";
        }
        public string InstrumentationKey { get; }
        public string UserId { get; }
        public string SessionId { get; }
        public string UserAgent { get; }
        public string ProductVersion { get; }
        public string OperatingSystem { get; }
        /// <summary>
        /// These limiter values are expression-bodied, so they are fixed and no configuration can
        /// change them.
        /// </summary>
        public bool MessageLimiterActive => true;
        public int MessageLimiterMaxMessages => 150;
        public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.FromMinutes(1);

        public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor()
        {
            // Callers receive null here, not an empty array.
            return null;
        }
    }
}
