using NatsAdmin.NatsBroker.CrashDetection.Model;

namespace NatsAdmin.Telemetry.Model;

/// <summary>
/// Provides data of a NATS broker crash.
/// </summary>
public record NatsBrokerCrashData(
    IEnumerable<string> ServerLogTailLines,
    DateTime TimeCreated,
    string CrashDetectionContext,
    CrashType CrashType);
