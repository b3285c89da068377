using System;

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// The sink that Log writes through. A program plugs one in with Log.SetLogger (Telvonex.Log4NetLogger does so
    /// when its configuration is activated); until then lines go nowhere.
    /// </summary>
    public interface ILogger
    {
        bool IsEnabled(string loggerName, LogLevel level);

        void Write(string loggerName, LogLevel level, string message, Exception exception);
    }
}
