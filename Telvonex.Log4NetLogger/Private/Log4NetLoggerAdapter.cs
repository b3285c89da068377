using System;
using log4net.Core;
using log4net.Repository;
using Telvonex.Core.Logging;
using ILogger = Telvonex.Core.Logging.ILogger;
using LogLevel = Telvonex.Core.Logging.LogLevel;

namespace Telvonex.Log4NetLogger.Private
{
    /// <summary>Writes Telvonex.Core.Logging lines into a log4net repository.</summary>
    internal sealed class Log4NetLoggerAdapter : ILogger
    {
        private static readonly Type DeclaringType = typeof(Log);
        private readonly ILoggerRepository repository;

        public Log4NetLoggerAdapter(ILoggerRepository repository)
        {
            this.repository = repository;
        }

        public bool IsEnabled(string loggerName, LogLevel level)
        {
            return GetLogger(loggerName).IsEnabledFor(ToLevel(level));
        }

        public void Write(string loggerName, LogLevel level, string message, Exception exception)
        {
            GetLogger(loggerName).Log(DeclaringType, ToLevel(level), message, exception);
        }

        private log4net.Core.ILogger GetLogger(string loggerName)
        {
            return LoggerManager.GetLogger(repository.Name, loggerName);
        }

        private static Level ToLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Trace: return Level.Trace;
                case LogLevel.Debug: return Level.Debug;
                case LogLevel.Info: return Level.Info;
                case LogLevel.Warn: return Level.Warn;
                case LogLevel.Error: return Level.Error;
                default: return Level.Fatal;
            }
        }
    }
}
