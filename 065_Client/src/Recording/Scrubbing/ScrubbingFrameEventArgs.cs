/*
 * Event data holding a sequence of snapshot bitmaps, stored exactly as passed in, with no copy
 * made.
 */
using System;
using System.Collections.Generic;
using Client.Common.Snapshots;

namespace Client.Recording.Scrubbing
{
    public class ScrubbingFrameEventArgs : EventArgs
    {
        public ScrubbingFrameEventArgs(IEnumerable<SnapshotBitmap> frames)
        {
            Frames = frames;
        }

        public IEnumerable<SnapshotBitmap> Frames { get; private set; }
    }
}
