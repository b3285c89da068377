/*
 * A sink contract. WriteLine records one message with its level and category, and WriteFile
 * persists what has been recorded.
 */
namespace SmartSearchCore
{
    public interface ILoggingProvider
    {
        void WriteLine(LogLevel level, string category, string message);
        void WriteFile();
    }

    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical,
        None,
    }
}
