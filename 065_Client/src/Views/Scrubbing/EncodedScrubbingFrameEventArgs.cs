/*
 * Carries one encoded snapshot frame to a scrubbing view, optionally tagged with the tab it
 * belongs to.
 */
using Client.Common.Snapshots;

namespace Client.Views.Scrubbing
{
    using System;

    public class EncodedScrubbingFrameEventArgs : EventArgs
    {
        /// <summary>
        /// This constructor leaves TabId as Guid.Empty.
        /// </summary>
        public EncodedScrubbingFrameEventArgs(SnapshotMediaFrame frame)
        {
            this.Frame = frame;
        }

        public EncodedScrubbingFrameEventArgs(SnapshotMediaFrame frame, Guid tabId)
            : this(frame)
        {
            this.TabId = tabId;
        }

        public SnapshotMediaFrame Frame { get; private set; }

        public Guid TabId { get; private set; }
    }
}
