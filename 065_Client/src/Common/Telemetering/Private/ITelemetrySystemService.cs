namespace Client.Common.Telemetering.Private
{
    /// <summary>
    /// What <see cref="TelemetryService"/> uses of <see cref="TelemetrySystemService"/>.
    /// </summary>
    public interface ITelemetrySystemService
    {
        void SendSystemTelemetry(string parsedId);
    }
}
