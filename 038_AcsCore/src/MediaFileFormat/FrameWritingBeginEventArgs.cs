using System;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaFileFormat
{
    public class FrameWritingBeginEventArgs : EventArgs
    {
        public FrameWritingBeginEventArgs(MediaFrame frame)
        {
            Frame = frame;
        }

        public MediaFrame Frame { get; }
    }
}
