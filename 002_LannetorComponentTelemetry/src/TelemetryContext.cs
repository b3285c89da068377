using Telvonex.Telemetry;

namespace Lannetor.Component.Telemetry;

/// <summary>
/// Context handed to Telvonex.Telemetry. SessionId and OperatingSystem are fixed when the object is
/// built, so each TelemetryContext stands for one session.
/// </summary>
public class TelemetryContext : ITelemetryContext
{
    public required string InstrumentationKey { get; init; }
    public required string UserId { get; init; }
    public required string UserAgent { get; init; }
    public required string ProductVersion { get; init; }

    public string SessionId { get; } = Guid.NewGuid().ToString();
    public string OperatingSystem { get; } = Environment.OSVersion.VersionString;

    public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();
    
    
    /// <summary>
    /// The message limiter is always on and caps output at 150 messages per one-minute span.
    /// </summary>
    public bool MessageLimiterActive => true;
    public int MessageLimiterMaxMessages => 150;
    public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.FromMinutes(1);
    public IExtendedTelemetryProcessor[]? GetCustomExtendedTelemetryProcessor() => null;
}
