using System;

namespace Telvonex.Core.Logging.Private
{
    internal sealed class NamedLog : ILog
    {
        public NamedLog(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Trace(string format, params object[] args) => Log.Write(Name, LogLevel.Trace, format, args);
        public void Trace(Func<string> message) => Log.Write(Name, LogLevel.Trace, message);
        public void Trace(object value) => Log.Write(Name, LogLevel.Trace, value);
        public void Debug(string format, params object[] args) => Log.Write(Name, LogLevel.Debug, format, args);
        public void Debug(Func<string> message) => Log.Write(Name, LogLevel.Debug, message);
        public void Debug(object value) => Log.Write(Name, LogLevel.Debug, value);
        public void Info(string format, params object[] args) => Log.Write(Name, LogLevel.Info, format, args);
        public void Info(Func<string> message) => Log.Write(Name, LogLevel.Info, message);
        public void Info(object value) => Log.Write(Name, LogLevel.Info, value);
        public void Warn(string format, params object[] args) => Log.Write(Name, LogLevel.Warn, format, args);
        public void Warn(Func<string> message) => Log.Write(Name, LogLevel.Warn, message);
        public void Warn(object value) => Log.Write(Name, LogLevel.Warn, value);
        public void Error(string format, params object[] args) => Log.Write(Name, LogLevel.Error, format, args);
        public void Error(Func<string> message) => Log.Write(Name, LogLevel.Error, message);
        public void Error(object value) => Log.Write(Name, LogLevel.Error, value);
        public void Fatal(string format, params object[] args) => Log.Write(Name, LogLevel.Fatal, format, args);
        public void Fatal(Func<string> message) => Log.Write(Name, LogLevel.Fatal, message);
        public void Fatal(object value) => Log.Write(Name, LogLevel.Fatal, value);
    }
}
