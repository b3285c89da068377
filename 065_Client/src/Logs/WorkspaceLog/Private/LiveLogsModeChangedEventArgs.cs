/*
 * Event data telling handlers whether live logs mode is now on or off.
 */
namespace Client.Logs.WorkspaceLog.Private
{
    using System;

    public class LiveLogsModeChangedEventArgs : EventArgs
    {
        public LiveLogsModeChangedEventArgs(bool isInLiveLogsMode)
        {
            this.IsInLiveLogsMode = isInLiveLogsMode;
        }

        public bool IsInLiveLogsMode { get; private set; }
    }
}
