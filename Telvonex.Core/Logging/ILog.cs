using System;

namespace Telvonex.Core.Logging
{
    /// <summary>A named log, made by Log.Create.</summary>
    public interface ILog
    {
        string Name { get; }

        void Trace(string format, params object[] args);
        void Trace(Func<string> message);
        void Trace(object value);
        void Debug(string format, params object[] args);
        void Debug(Func<string> message);
        void Debug(object value);
        void Info(string format, params object[] args);
        void Info(Func<string> message);
        void Info(object value);
        void Warn(string format, params object[] args);
        void Warn(Func<string> message);
        void Warn(object value);
        void Error(string format, params object[] args);
        void Error(Func<string> message);
        void Error(object value);
        void Fatal(string format, params object[] args);
        void Fatal(Func<string> message);
        void Fatal(object value);
    }
}
