using System;
using System.Collections.Generic;

namespace Telvonex.Telemetry
{
    /// <summary>
    /// What a telemetry instance stamps on every item it sends: who, which product and session.
    /// </summary>
    public interface ITelemetryContext
    {
        string InstrumentationKey { get; }

        string UserId { get; }

        string SessionId { get; }

        string UserAgent { get; }

        string ProductVersion { get; }

        string OperatingSystem { get; }

        IDictionary<string, string> CustomProperties { get; }

        bool MessageLimiterActive { get; }

        int MessageLimiterMaxMessages { get; }

        TimeSpan MessageLimiterOvertimeSpan { get; }

        IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor();
    }
}
