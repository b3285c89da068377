/*
 * Event arguments that carry one workspace log entry to event handlers.
 */
namespace Client.Logs.Private
{
    using System;
    using Client.Logs.WorkspaceLog;

    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(LogModel log)
        {
            this.Log = log;
        }

        public LogModel Log { get; private set; }
    }
}
