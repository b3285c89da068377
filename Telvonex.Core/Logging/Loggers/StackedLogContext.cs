using System;
using System.Threading;

namespace Telvonex.Core.Logging.Loggers
{
    /// <summary>
    /// The log context text of the current asynchronous flow; null when none is set. Log.Context pushes the
    /// name of the calling member; nested contexts are joined with '/'.
    /// </summary>
    public static class StackedLogContext
    {
        private static readonly AsyncLocal<string> Current = new AsyncLocal<string>();

        public static string CurrentText => Current.Value;

        /// <summary>Adds the text to the context until the returned object is disposed.</summary>
        public static IDisposable Push(string text)
        {
            var previous = Current.Value;
            Current.Value = previous == null ? text : previous + "/" + text;
            return new Restore(previous);
        }

        private sealed class Restore : IDisposable
        {
            private readonly string previous;

            public Restore(string previous)
            {
                this.previous = previous;
            }

            public void Dispose()
            {
                Current.Value = previous;
            }
        }
    }
}
