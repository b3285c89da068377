/*
 * Carries one encoded snapshot frame to event handlers, optionally tagged with a tab Guid; with
 * the one-argument constructor, TabId stays Guid.Empty.
 */
using System;
using Client.Common.Snapshots;

namespace Client.Recording.Scrubbing
{
    public class EncodedScrubbingFrameEventArgs : EventArgs
    {
        public EncodedScrubbingFrameEventArgs(SnapshotMediaFrame frame)
        {
            Frame = frame;
        }

        public EncodedScrubbingFrameEventArgs(SnapshotMediaFrame frame, Guid tabId) : this(frame)
        {
            TabId = tabId;
        }

        public SnapshotMediaFrame Frame { get; private set; }

        public Guid TabId { get; private set; }
    }
}
