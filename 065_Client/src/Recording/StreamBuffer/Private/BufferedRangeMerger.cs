/*
 * Combines the buffered ranges of several stream buffers into one span around the current
 * position. Merge first takes the envelope of every range, then narrows it once per buffer with
 * RemoveUnBufferedStartTime and RemoveUnBufferedStopTime. Each buffer is narrowed by the range
 * that GetBufferedRange picks for the position. The result is null when no buffer has a range or
 * the narrowing leaves no span.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Recording.StreamBuffer.Private
{
    public static class BufferedRangeMerger
    {
        public static BufferedRange Merge(IEnumerable<IStreamBuffer> streamBuffers, DateTime currentPosition)
        {
            BufferedRange mergedRange = null;
            // First pass, the envelope: ranges 10:00–10:20 and 10:30–10:50 give 10:00–10:50, with
            // the gap included.
            foreach (var streamBuffer in streamBuffers)
            {
                foreach (var bufferedRange in streamBuffer.GetBufferedRanges())
                {
                    if (mergedRange == null)
                    {
                        mergedRange = new BufferedRange { StartTime = bufferedRange.StartTime, StopTime = bufferedRange.StopTime };
                    }
                    else
                    {
                        if (bufferedRange.StartTime < mergedRange.StartTime)
                        {
                            mergedRange.StartTime = bufferedRange.StartTime;
                        }
                        if (bufferedRange.StopTime > mergedRange.StopTime)
                        {
                            mergedRange.StopTime = bufferedRange.StopTime;
                        }
                    }
                }
            }

            if (mergedRange == null)
            {
                return null;
            }

            // streamBuffers and each buffer's ranges are enumerated again here, so every pass must
            // yield the same buffers.
            foreach (var streamBuffer in streamBuffers)
            {
                var bufferedRange = GetBufferedRange(streamBuffer, currentPosition);
                if (bufferedRange != null)
                {
                    // A range flagged as the buffer's beginning leaves the start untouched, and
                    // one flagged as its end leaves the stop untouched.
                    if(!bufferedRange.IsAtBeginning)
                    {
                        mergedRange.StartTime = RemoveUnBufferedStartTime(currentPosition, mergedRange.StartTime, streamBuffer.StartTime, bufferedRange.StartTime, streamBuffer.StopTime, bufferedRange.StopTime);
                    }

                    if(!bufferedRange.IsAtEnd)
                    {
                        mergedRange.StopTime = RemoveUnBufferedStopTime(currentPosition, mergedRange.StopTime, streamBuffer.StartTime, bufferedRange.StartTime, streamBuffer.StopTime, bufferedRange.StopTime);
                    }
                }
                else
                {
                    // Null bounds make the helpers move the start to this buffer's stop time and
                    // the stop to its start time, unless an early check applies. For example,
                    // merged 08:00–12:00 with buffer 09:00–11:00 and nothing buffered at 10:15
                    // gives 11:00–09:00.
                    mergedRange.StartTime = RemoveUnBufferedStartTime(currentPosition, mergedRange.StartTime, streamBuffer.StartTime, null, streamBuffer.StopTime, null);
                    mergedRange.StopTime = RemoveUnBufferedStopTime(currentPosition, mergedRange.StopTime, streamBuffer.StartTime, null, streamBuffer.StopTime, null);
                } 
            }

            // Crossed bounds, as in the example above, mean there is no common span.
            if (mergedRange.StartTime > mergedRange.StopTime)
            {
                return null;  
            }

            return mergedRange;
        }

        /// <summary>
        /// Moves the merged start forward past time this buffer lacks. Example: merged start 10:00,
        /// buffer 09:00–11:00, position 10:15, buffered 10:05–10:45. No early exit applies, the
        /// range is partial, and bufferStop is not before 10:00. bufferStart 10:05 is later than
        /// 10:00, so 10:05 is returned.
        /// </summary>
        internal static DateTime RemoveUnBufferedStartTime(DateTime currentPosition, DateTime currentStartTime, DateTime startTime, DateTime? bufferStart, DateTime stopTime, DateTime? bufferStop)
        {
            //When the whole stream is after the current position, the merged range start time is kept.
            if (startTime > currentPosition && stopTime > currentPosition)
            {
                return currentStartTime;
            }

            if(stopTime <= currentStartTime)
            {
                return currentStartTime;
            }

            if(bufferStart == null)
            {
                return stopTime;
            }

            // The buffered range covers the whole buffer, so nothing is missing.
            if (!(bufferStart > startTime || bufferStop < stopTime))
            {
                return currentStartTime;
            }

            // Buffered time ends before the merged start, so the start moves past the whole
            // buffer.
            if (bufferStop < currentStartTime)
            {
                return stopTime;
            }

            if (bufferStart > currentStartTime)
            {
                return bufferStart.Value;
            }

            return currentStartTime;
        }

        /// <summary>
        /// Mirror of RemoveUnBufferedStartTime for the stop. Example: merged stop 11:00, buffer
        /// 09:00–11:00, position 10:15, buffered 09:30–10:45. The range is partial and bufferStart
        /// is not after 11:00. bufferStop 10:45 is earlier than 11:00, so 10:45 is returned.
        /// </summary>
        internal static DateTime RemoveUnBufferedStopTime(DateTime currentPosition, DateTime currentStopTime, DateTime startTime, DateTime? bufferStart, DateTime stopTime, DateTime? bufferStop)
        {
            //When the whole stream is before the current position, the merged range stop time is kept.
            if (startTime < currentPosition && stopTime <= currentPosition)
            {
                return currentStopTime;
            }

            if(startTime >= currentStopTime)
            {
                return currentStopTime;
            }

            if(bufferStart == null)
            {
                return startTime;
            }

            if (!(bufferStart > startTime || bufferStop < stopTime))
            {
                return currentStopTime;
            }

            if (bufferStart > currentStopTime)
            {
                return startTime;
            }

            if (bufferStop < currentStopTime)
            {
                return bufferStop.Value;
            }

            return currentStopTime;
        }

        /// <summary>
        /// Picks the range flagged IsAtBeginning when the position is at or before the buffer's
        /// start. It picks the one flagged IsAtEnd when the position is at or after the buffer's
        /// stop, and otherwise the range containing the position. It returns null when none fits.
        /// </summary>
        private static BufferedRange GetBufferedRange(IStreamBuffer buffer, DateTime currentPosition)
        {
            var bufferedRanges = buffer.GetBufferedRanges();
            if (currentPosition <= buffer.StartTime)
            {
                return bufferedRanges.FirstOrDefault(bufferedRange => bufferedRange.IsAtBeginning);
            }
            if (buffer.StopTime <= currentPosition)
            {
                return bufferedRanges.FirstOrDefault(bufferedRange => bufferedRange.IsAtEnd);
            }
            return bufferedRanges.FirstOrDefault(bufferedRange => bufferedRange.Contains(currentPosition));
        }
    }
}
