/*
 * Indexed time segments mapping a DateTime to an index and an index to its start time.
 */
using System;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface ITimeSegments
    {
        int? CurrentBufferingIndex { get; set; }
        int Count { get; }

        int GetSegmentIndex(DateTime position);
        DateTime GetSegmentStartTime(int index);
    }
}
