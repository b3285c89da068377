/*
 * A span of buffered time whose Contains check includes both ends, plus flags BufferedRangeMerger
 * uses to find the range at the start or end of its buffer.
 */
using System;

namespace Client.Recording.StreamBuffer.Private
{
    public class BufferedRange
    {
        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }

        public bool IsAtBeginning { get; set; }

        public bool IsAtEnd { get; set; }

        public bool Contains(DateTime position)
        {
            return StartTime <= position && position <= StopTime;
        }
    }
}
