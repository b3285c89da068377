/*
 * Logging contracts. ILogger<T> takes the class that logs as its type parameter and offers four
 * severity methods. ILoggingProvider receives each line with its level and category. LogLevel is
 * ordered from Trace up to None.
 */
namespace SmartSearchCore.Libs.Logger
{
    public interface ILogger<T>
    {
        void LogDebug(string message);

        void LogInformation(string message);

        void LogWarning(string message);

        void LogError(string message);
    }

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
        None
    }
}
