namespace WindowsClientApi.Common.ServerTelemetrySetting
{
    /// <summary>
    /// A server's telemetry state as last known; Unknown until it has been read.
    /// </summary>
    public enum TelemetryStatus
    {
        Unknown,
        Enabled,
        Disabled,
    }
}
