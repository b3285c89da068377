/*
 * Event data reporting whether live logs mode is now on, as a flag set once at construction.
 */
using System;

namespace Client.Logs.WorkspaceLog
{
    public class LiveLogsModeChangedEventArgs: EventArgs
    {
        public LiveLogsModeChangedEventArgs(bool isInLiveLogsMode)
        {
            IsInLiveLogsMode = isInLiveLogsMode;
        }

        public bool IsInLiveLogsMode { get; private set; }
    }
}
