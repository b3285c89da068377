/*
 * Event data that carries one MediaFrame to handlers; the frame is the reference given to the
 * constructor and has no setter.
 */
using System;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// Argument for the MediaFrameReady event.
    /// </summary>
    public class MediaFrameEventArgs : EventArgs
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
