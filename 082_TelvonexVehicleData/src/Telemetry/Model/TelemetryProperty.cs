namespace Telvonex.Vehicle.Data.Telemetry.Model;

/// <summary>
/// Property keys attached to telemetry exception reports. ErrorCount groups occurrences by stack
/// trace, so identical traces collapse into one report with a count. The enum is internal and only
/// names fields.
/// </summary>
internal enum TelemetryProperty
{
    /// <summary>
    /// The stack trace of the exception.
    /// </summary>
    StackTrace,

    /// <summary>
    /// The description of what happened in the exception.
    /// </summary>
    Message,

    /// <summary>
    /// The number of occurrences of the given exception stack trace.
    /// </summary>
    ErrorCount,

    /// <summary>
    /// One or many strings that provides context for the exception, with string token locations "{}".
    /// </summary>
    LogContext,

    /// <summary>
    /// OneCloud, OnPre or OnSite
    /// </summary>
    DeploymentEnvironment,

    /// <summary>
    /// Running version of the acap compoent, e.g 3.1.0
    /// </summary>
    AcsVersion,

    /// <summary>
    /// Name and version on the Telvonex software component that the exception originates from, e.g 1.0.0-TELVONEX_VEHICLE_BRIDGE
    /// </summary>
    ComponentVersion,

    /// <summary>
    /// The telemetry userId.
    /// </summary>
    UserId
}
