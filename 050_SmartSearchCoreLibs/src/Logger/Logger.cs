/*
 * Fans each log call out to a list of providers. It tags every message with its level and with the
 * type argument's name as the category. No filtering or formatting happens here, so each provider
 * decides which levels to keep and how to render the line.
 */
using System.Collections.Generic;

namespace SmartSearchCore.Libs.Logger
{
    public class Logger<T> : ILogger<T>
    {
        private readonly List<ILoggingProvider> loggingProviders;

        public Logger(List<ILoggingProvider> loggingProviders)
        {
            this.loggingProviders = loggingProviders;
        }

        public void LogDebug(string message)
        {
            // Providers are called in list order, and an exception thrown by one stops the
            // remaining providers for that message.
            foreach (var loggingProvider in loggingProviders)
            {
                loggingProvider.WriteLine(LogLevel.Debug, typeof(T).ToString(), message);
            }
        }

        public void LogInformation(string message)
        {
            foreach (var loggingProvider in loggingProviders)
            {
                loggingProvider.WriteLine(LogLevel.Information, typeof(T).ToString(), message);
            }
        }

        public void LogWarning(string message)
        {
            foreach (var loggingProvider in loggingProviders)
            {
                loggingProvider.WriteLine(LogLevel.Warning, typeof(T).ToString(), message);
            }
        }

        public void LogError(string message)
        {
            foreach (var loggingProvider in loggingProviders)
            {
                loggingProvider.WriteLine(LogLevel.Error, typeof(T).ToString(), message);
            }
        }
    }
}
