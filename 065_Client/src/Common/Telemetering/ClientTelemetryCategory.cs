namespace Client.Common.Telemetering
{
    using CA.Core.Telemetering;

    /// <summary>
    /// The telemetry categories of events only the client sends.
    /// </summary>
    public static class ClientTelemetryCategory
    {
        public const TelemetryCategory UserFeedback = TelemetryCategory.UserFeedback;
    }
}
