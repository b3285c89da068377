/*
 * Sends WPF data binding errors to the application log while a debugger is attached, buffering
 * written fragments until a full line arrives.
 */
using Telvonex.Core.Logging;
using System.Diagnostics;
using System.Text;

namespace Client.Common
{
    public class WpfBindingErrorTraceListener : DefaultTraceListener
    {
        private readonly StringBuilder messageBuilder = new StringBuilder();

        public WpfBindingErrorTraceListener()
        {
            if (Debugger.IsAttached)
            {
                Log.Info("Debugger attached - Adding binding error listener");
                this.TraceOutputOptions = TraceOptions.None;
                PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Error;
                PresentationTraceSources.DataBindingSource.Listeners.Add(this);
            }
            else
            {
                Log.Info("Clearing listeners");
                // Without a debugger every listener on the binding source is removed, so binding
                // traces go nowhere and this instance is never registered.
                PresentationTraceSources.DataBindingSource.Listeners.Clear();
            }
        }

        public override void Write(string message)
        {
            messageBuilder.Append(message);
        }

        public override void WriteLine(string message)
        {
            messageBuilder.Append(message);
            var fullMessage = messageBuilder.ToString();
            // Clearing after each line keeps the next error's fragments from being joined to this
            // one.
            messageBuilder.Clear();
            Log.Error("WPF binding error: " + fullMessage);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Flush();
                Close();
                // Unregisters so the trace source stops calling a disposed listener.
                PresentationTraceSources.DataBindingSource.Listeners.Remove(this);
            }
        }
    }
}
