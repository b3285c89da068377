namespace Setup.SendTelemetry
{
    /// <summary>
    /// The program's own log: one line per message.
    /// </summary>
    public interface IFileLogger
    {
        void Log(string message);
    }
}
