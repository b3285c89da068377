using System.Threading;

namespace Telvonex.Core.Logging.Loggers
{
    /// <summary>
    /// The log context text of the current asynchronous flow; null when none is set.
    /// </summary>
    public static class StackedLogContext
    {
        private static readonly AsyncLocal<string> Current = new AsyncLocal<string>();

        public static string CurrentText => Current.Value;
    }
}
