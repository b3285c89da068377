namespace Telvonex.Core.Logging
{
    /// <summary>Severity of a log line, lowest first.</summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
