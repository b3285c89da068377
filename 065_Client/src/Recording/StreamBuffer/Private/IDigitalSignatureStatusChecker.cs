using System;
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer.Private
{
    /// <summary>
    /// Checks the digital signatures of frames as they pass and reports any that fail.
    /// </summary>
    public interface IDigitalSignatureStatusChecker
    {
        event EventHandler<FrameTamperedEventArgs> FrameTampered;

        /// <summary>
        /// Determines if a specific media frame is corrupt and
        /// notifies any listeners by raising an event.
        /// </summary>
        void CheckStatus(IEnumerable<MediaFrame> mediaFrames);
    }
}
