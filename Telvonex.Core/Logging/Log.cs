using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using Telvonex.Core.Logging.Loggers;
using Telvonex.Core.Logging.Private;

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// The product's log. Every line goes through the ILogger the program activates (SetLogger); without one,
    /// lines are dropped. Format strings follow string.Format; a line without arguments is written as given.
    /// </summary>
    public static class Log
    {
        private const string DefaultLoggerName = "Telvonex";

        private static volatile ILogger logger;

        /// <summary>The logger lines are written to; null while logging is not activated.</summary>
        public static ILogger Logger => logger;

        public static void SetLogger(ILogger newLogger)
        {
            logger = newLogger;
        }

        /// <summary>A log named after the calling type.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog Create()
        {
            return new NamedLog(CallerTypeName(2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog Create(DummyParameter dummyParameter)
        {
            return new NamedLog(CallerTypeName(2));
        }

        public static ILog Create(string name)
        {
            return new NamedLog(name);
        }

        /// <summary>Runs the action with the calling member's name on the log context (StackedLogContext).</summary>
        public static void Context(Action action, [CallerMemberName] string context = "")
        {
            using (StackedLogContext.Push(context))
            {
                action();
            }
        }

        /// <summary>
        /// Runs the function with the calling member's name on the log context (StackedLogContext); for an
        /// asynchronous function the context stays with the whole asynchronous flow.
        /// </summary>
        public static T Context<T>(Func<T> function, [CallerMemberName] string context = "")
        {
            using (StackedLogContext.Push(context))
            {
                return function();
            }
        }

        public static void Trace(string format, params object[] args) => Write(DefaultLoggerName, LogLevel.Trace, format, args);
        public static void Trace(Func<string> message) => Write(DefaultLoggerName, LogLevel.Trace, message);
        public static void Trace(Func<string> message, string context) => Write(context, LogLevel.Trace, message);
        public static void Trace(object value) => Write(DefaultLoggerName, LogLevel.Trace, value);

        public static void Debug(string format, params object[] args) => Write(DefaultLoggerName, LogLevel.Debug, format, args);
        public static void Debug(Func<string> message) => Write(DefaultLoggerName, LogLevel.Debug, message);
        public static void Debug(object value) => Write(DefaultLoggerName, LogLevel.Debug, value);

        public static void Info(string format, params object[] args) => Write(DefaultLoggerName, LogLevel.Info, format, args);
        public static void Info(Func<string> message) => Write(DefaultLoggerName, LogLevel.Info, message);
        public static void Info(object value) => Write(DefaultLoggerName, LogLevel.Info, value);
        public static void Info(Exception exception, string message) => WriteLine(DefaultLoggerName, LogLevel.Info, message, exception);
        public static void Info(string message, string memberName, string sourceFilePath, int sourceLineNumber) => WriteLine(DefaultLoggerName, LogLevel.Info, WithCaller(message, memberName, sourceFilePath, sourceLineNumber), null);
        public static void InfoFormat(string format, params object[] args) => Write(DefaultLoggerName, LogLevel.Info, format, args);

        public static void Warn(string format, params object[] args) => Write(DefaultLoggerName, LogLevel.Warn, format, args);
        public static void Warn(Func<string> message) => Write(DefaultLoggerName, LogLevel.Warn, message);
        public static void Warn(object value) => Write(DefaultLoggerName, LogLevel.Warn, value);
        public static void Warn(Exception exception, string message) => WriteLine(DefaultLoggerName, LogLevel.Warn, message, exception);
        public static void Warn(string message, string memberName, string sourceFilePath, int sourceLineNumber) => WriteLine(DefaultLoggerName, LogLevel.Warn, WithCaller(message, memberName, sourceFilePath, sourceLineNumber), null);

        public static void Error(string format, params object[] args) => Write(DefaultLoggerName, LogLevel.Error, format, args);
        public static void Error(Func<string> message) => Write(DefaultLoggerName, LogLevel.Error, message);
        public static void Error(object value) => Write(DefaultLoggerName, LogLevel.Error, value);
        public static void Error(Exception exception, string message) => WriteLine(DefaultLoggerName, LogLevel.Error, message, exception);
        public static void Error(string message, string memberName, string sourceFilePath, int sourceLineNumber) => WriteLine(DefaultLoggerName, LogLevel.Error, WithCaller(message, memberName, sourceFilePath, sourceLineNumber), null);

        public static void Fatal(string format, params object[] args) => Write(DefaultLoggerName, LogLevel.Fatal, format, args);
        public static void Fatal(Func<string> message) => Write(DefaultLoggerName, LogLevel.Fatal, message);
        public static void Fatal(object value) => Write(DefaultLoggerName, LogLevel.Fatal, value);
        public static void Fatal(Exception exception, string message) => WriteLine(DefaultLoggerName, LogLevel.Fatal, message, exception);

        internal static void Write(string loggerName, LogLevel level, string format, object[] args)
        {
            var current = logger;
            if (current == null || !current.IsEnabled(loggerName, level))
                return;

            current.Write(loggerName, level, FormatMessage(format, args), FindException(args));
        }

        internal static void Write(string loggerName, LogLevel level, Func<string> message)
        {
            var current = logger;
            if (current == null || !current.IsEnabled(loggerName, level))
                return;

            current.Write(loggerName, level, message?.Invoke(), null);
        }

        internal static void Write(string loggerName, LogLevel level, object value)
        {
            var current = logger;
            if (current == null || !current.IsEnabled(loggerName, level))
                return;

            var exception = value as Exception;
            current.Write(loggerName, level, exception != null ? exception.Message : Convert.ToString(value, CultureInfo.InvariantCulture), exception);
        }

        private static void WriteLine(string loggerName, LogLevel level, string message, Exception exception)
        {
            var current = logger;
            if (current == null || !current.IsEnabled(loggerName, level))
                return;

            current.Write(loggerName, level, message, exception);
        }

        internal static string FormatMessage(string format, object[] args)
        {
            if (format == null)
                return string.Empty;
            if (args == null || args.Length == 0)
                return format;

            try
            {
                return string.Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(", ", args);
            }
        }

        private static Exception FindException(object[] args)
        {
            if (args == null)
                return null;

            foreach (var arg in args)
            {
                if (arg is Exception exception)
                    return exception;
            }

            return null;
        }

        private static string WithCaller(string message, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            if (string.IsNullOrEmpty(memberName))
                return message;

            var file = string.IsNullOrEmpty(sourceFilePath) ? string.Empty : System.IO.Path.GetFileName(sourceFilePath.Replace('\\', '/'));
            return string.Format(CultureInfo.InvariantCulture, "{0} [{1} {2}:{3}]", message, memberName, file, sourceLineNumber);
        }

        private static string CallerTypeName(int skipFrames)
        {
            var type = new StackFrame(skipFrames, false).GetMethod()?.DeclaringType;
            return type?.FullName ?? DefaultLoggerName;
        }
    }
}
