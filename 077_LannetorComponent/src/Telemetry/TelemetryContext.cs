/*
 * Describes the client to the telemetry library. It supplies a required user id, a fixed user
 * agent and the component version. It also sets a message limiter that is on, with 150 as its
 * message maximum over one minute, and custom properties that start empty and are filled by the
 * caller.
 */
using Lannetor.Component.Shared;
using Telvonex.Telemetry;

namespace Lannetor.Component.Telemetry;

public class TelemetryContext : ITelemetryContext
{
    public required string UserId { get; init; }
    public string SessionId { get; }
    public string UserAgent => "telvonex_lannetor";
    public string ProductVersion => ComponentConfiguration.ComponentVersion;
    public string OperatingSystem { get; }
    public bool MessageLimiterActive => true;
    public int MessageLimiterMaxMessages => 150;
    public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.FromMinutes(1);
    public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();

    private static readonly string AampcompDevInstrumentationKey = "<dev-instrumentation-key>";
    private static readonly string AampcompTestInstrumentationKey = "<test-instrumentation-key>";
    private static readonly string AampcompProdInstrumentationKey = "<prod-instrumentation-key>";
    public string InstrumentationKey { get; }

    public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor() => null;
}
