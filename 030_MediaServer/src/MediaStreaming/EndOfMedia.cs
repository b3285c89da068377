/*
 * Marks the end of a media stream as a frame with no payload and the generic-event format, and
 * records whether the video stream, the audio stream or both have ended.
 */
using System;
using Telvonex.MediaStreaming;

namespace MediaServer.MediaStreaming
{
    public class EndOfMedia : MediaFrame
    {
        private readonly bool video;
        private readonly bool audio;

        /// <summary>
        /// The base frame gets an empty payload and DateTime.MinValue, so only HasVideo and
        /// HasAudio carry information.
        /// </summary>
        public EndOfMedia(bool video, bool audio)
            : base(MajorFormat.GenericEvent, false, false, DateTime.MinValue, new byte[0])
        {
            this.video = video;
            this.audio = audio;
        }

        public bool HasVideo { get { return video; } }
        public bool HasAudio { get { return audio; } }
    }
}
