/*
 * Forwards each severity method to one shared ILoggingProvider, passing the full type name of T as
 * the category. This lets lines from Installer, Storage and the other classes be told apart in the
 * same log.
 */
namespace SmartSearchCore
{
    public class Logger<T> : ILogger<T>
    {
        private readonly ILoggingProvider loggingProvider;

        #region Constructor
        public Logger(ILoggingProvider logStore)
        {
            this.loggingProvider = logStore;
        }
        #endregion

        #region ILogger implementation
        public void LogDebug(string message)
        {
            // For example, Logger<Installer> writes the category SmartSearchCore.Installer.
            // LoggingProvider later drops Debug lines.
            loggingProvider.WriteLine(LogLevel.Debug, typeof(T).ToString(), message);
        }

        public void LogInformation(string message)
        {
            loggingProvider.WriteLine(LogLevel.Information, typeof(T).ToString(), message);
        }

        public void LogWarning(string message)
        {
            loggingProvider.WriteLine(LogLevel.Warning, typeof(T).ToString(), message);
        }

        public void LogError(string message)
        {
            loggingProvider.WriteLine(LogLevel.Error, typeof(T).ToString(), message);
        }
        #endregion
    }
}
