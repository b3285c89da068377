namespace Client.Recording.WorkspaceRecordings.Timeline
{
    using System;

    using Client.Configuration.Cameras.ScheduledExport.Data;

    /// <summary>
    /// A recording picked on the timeline, and the time it should start playing from.
    /// </summary>
    public class RecordingEventArgs : EventArgs
    {
        public RecordingEventArgs(RecordingViewModel recording, DateTime startTime)
        {
            Recording = recording;
            StartTime = startTime;
        }

        public RecordingViewModel Recording { get; }

        public DateTime StartTime { get; }
    }
}
