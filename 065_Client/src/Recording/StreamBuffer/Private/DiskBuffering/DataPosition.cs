/*
 * Tracks a reader's place in a recorded sequence. Before any frame is read it reports the
 * requested time; after that it reports the start time of the last frame handed out. It also
 * carries the buffer file being read and the video limiters used by the reader factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming;
using AcsCore.MediaFileFormat;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    /// <summary>
    /// Represent a position for a reader.
    /// </summary>
    internal class DataPosition : IPosition
    {
        private readonly DateTime sequenceStartTime;
        private readonly DateTime requestedPosition;

        private MediaFrame lastAccessedFrame;

        public DataPosition(DateTime sequenceStartTime, TimeSpan requestedOffset)
        {
            this.sequenceStartTime = sequenceStartTime;
            // Example: a sequence start of 10:00:00 and an offset of 30 seconds give a requested
            // position of 10:00:30.
            this.requestedPosition = sequenceStartTime + requestedOffset;
        }

        public TimeSpan Offset
        {
            // Once a frame starting at 10:00:31 has been read in that sequence, Offset becomes 31
            // seconds.
            get { return this.Position - this.sequenceStartTime; }
        }

        public DateTime Position
        {
            get { return this.IsFirstAccess ? this.requestedPosition : this.lastAccessedFrame.StartTime; }
        }

        public BufferFile CurrentFile { get; set; }

        public MediaFrameDataRateLimiter VideoDataRateLimiter { get; set; }

        public MediaFrameRateLimiter VideoFrameRateLimiter { get; set; }

        public bool UseQualityControl { get; set; }

        public bool IsFirstAccess
        {
            get { return this.lastAccessedFrame == null; }
        }

        public void UpdateLastAccessedFrame(IEnumerable<MediaFrame> mediaFrames)
        {
            if (mediaFrames != null)
            {
                // A null sequence leaves the position unchanged, while an empty non-null sequence
                // makes Last throw.
                this.lastAccessedFrame = mediaFrames.Last();
            }
        }
    }
}
