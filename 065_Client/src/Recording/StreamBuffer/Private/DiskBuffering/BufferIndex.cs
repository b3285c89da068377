/*
 * Pairs an integer index with an optional time stamp.
 */
using System;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferIndex
    {
        public int Index { get; set; }

        public DateTime? Time { get; set; }
    }
}
