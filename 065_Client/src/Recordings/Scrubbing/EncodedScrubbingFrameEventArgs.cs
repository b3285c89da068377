/*
 * Event data for one snapshot media frame, with an init-only flag that is set when access was
 * denied.
 */
using System;
using Client.Common.Snapshots;

namespace Client.Recordings.Scrubbing
{
    public class EncodedScrubbingFrameEventArgs : EventArgs
    {
        public EncodedScrubbingFrameEventArgs(SnapshotMediaFrame frame)
        {
            this.Frame = frame;
        }

        public SnapshotMediaFrame Frame { get; }

        public bool IsAccessDenied { get; init; }
    }
}
