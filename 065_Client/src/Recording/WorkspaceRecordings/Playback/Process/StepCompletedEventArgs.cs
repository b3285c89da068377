using System;
using Client.LiveView.Views.Data;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    /// <summary>
    /// A view frame finished a frame step; Position is where the playback stands after it.
    /// </summary>
    public class StepCompletedEventArgs : EventArgs
    {
        public StepCompletedEventArgs(PlaybackViewFrame viewFrame, DateTime position)
        {
            ViewFrame = viewFrame;
            Position = position;
        }

        public PlaybackViewFrame ViewFrame { get; private set; }

        public DateTime Position { get; private set; }
    }
}
