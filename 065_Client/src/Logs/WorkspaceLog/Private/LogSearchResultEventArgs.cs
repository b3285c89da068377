/*
 * Event arguments that carry one finished log search result, its logs and its alarms.
 */
using System;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogSearchResultEventArgs : EventArgs
    {
        public LogSearchResultEventArgs(LogAlarmResult result)
        {
            Result = result;
        }

        public LogAlarmResult Result { get; private set; }
    }
}
