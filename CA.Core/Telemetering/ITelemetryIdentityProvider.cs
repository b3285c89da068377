namespace CA.Core.Telemetering
{
    /// <summary>
    /// The ids telemetry is sent under: the user's (kept between runs) and this run's session.
    /// </summary>
    public interface ITelemetryIdentityProvider
    {
        string GetUserId();

        string GetSessionId();
    }
}
