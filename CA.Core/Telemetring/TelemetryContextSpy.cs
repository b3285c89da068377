namespace CA.Core.Telemetring
{
    /// <summary>
    /// The telemetry of this product keeps its events on this machine (see <see cref="Telemetry"/>) and gives the
    /// client no track id, so there is none to send.
    /// </summary>
    public class TelemetryContextSpy : ITelemetryContextSpy
    {
        public string TrackId => null;
    }
}
