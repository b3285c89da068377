namespace Client.Common.Telemetering
{
    using CA.Core.Telemetering;

    /// <summary>
    /// The values the feedback dialog sends with its telemetry event.
    /// </summary>
    public static class FeedbackTelemetryProperty
    {
        public const TelemetryProperty Message = TelemetryProperty.FeedbackMessage;

        public const TelemetryProperty SatisfactionLevel = TelemetryProperty.SatisfactionLevel;
    }
}
