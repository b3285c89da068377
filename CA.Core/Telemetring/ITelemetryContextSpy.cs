namespace CA.Core.Telemetring
{
    /// <summary>
    /// The telemetry context of this client, as sent along with requests to the vendor's services.
    /// </summary>
    public interface ITelemetryContextSpy
    {
        /// <summary>The client's telemetry track id; null when there is none.</summary>
        string TrackId { get; }
    }
}
