/*
 * Event arguments that carry one media frame, set at construction and exposed read-only.
 */
using System;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer.Private
{
    class MediaFrameEventArgs : EventArgs
    {
        private MediaFrame mediaFrame;

        public MediaFrameEventArgs(MediaFrame mediaFrame)
        {
            this.mediaFrame = mediaFrame;
        }

        public MediaFrame MediaFrame
        {
            get
            {
                return this.mediaFrame;
            }
        }
    }
}
