namespace Server.Common
{
    /// <summary>
    /// The outcome of one startup event.
    /// </summary>
    public enum EventStatus
    {
        OK,
        Error,
        Failed,
        Fatal,
        NotFound,
        Skipped,
        Unavailable,
        Disconnected
    }
}
