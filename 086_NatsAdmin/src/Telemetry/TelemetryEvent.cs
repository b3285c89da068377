namespace NatsAdmin.Telemetry;

/// <summary>
/// An ACS telemetry event.
/// </summary>
public class TelemetryEvent(string telemetryCategory, string eventLabel, IDictionary<string, string>? telemetryProperties = null, bool limitBypass = false, bool feedbackBypass = false)
{
    /// <summary>
    /// Gets the telemetry category.
    /// </summary>
    /// <value>
    /// The telemetry category.
    /// </value>
    public string TelemetryCategory { get; } = telemetryCategory;

    /// <summary>
    /// Gets the event label.
    /// </summary>
    /// <value>
    /// The event label.
    /// </value>
    public string EventLabel { get; } = eventLabel;

    /// <summary>
    /// Gets the telemetry properties.
    /// </summary>
    /// <value>
    /// The telemetry properties.
    /// </value>
    public IDictionary<string, string>? TelemetryProperties { get; } = telemetryProperties;

    /// <summary>
    /// Gets a value indicating whether the telemetry should bypass the batching mechanism and use the "limit-tier" endpoint.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the telemetry should bypass the batching mechanism and use the "limit-tier" endpoint; otherwise, <c>false</c>.
    /// </value>
    public bool LimitBypass { get; } = limitBypass;

    /// <summary>
    /// Gets a value indicating whether the telemetry should bypass the feedback mechanism.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the telemetry should bypass the feedback mechanism; otherwise, <c>false</c>.
    /// </value>
    /// <remarks>
    /// Bypassing the report mechanism is relevant among others for enabling telemetry sent as opt-in through a feedback report.
    /// </remarks>
    public bool FeedbackBypass { get; } = feedbackBypass;
}
