/*
 * Keeps a sliding window of the latest buffers whose timestamps span at most the given duration; a
 * duration of zero disables it entirely.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Recording
{
    class PreBuffer
    {
        ConcurrentQueue<Buffer> bufferQueue;
        double duration;

        public PreBuffer(double duration)
        {
            this.duration = duration;
            bufferQueue = new ConcurrentQueue<Buffer>();
        }

        public void AddBuffer(Buffer buffer)
        {
            if (duration == 0)
            {
                return;
            }

            bufferQueue.Enqueue(buffer);

            // Trim
            while (bufferQueue.Last().Timestamp - bufferQueue.First().Timestamp > duration)
            {
                Buffer old;
                // Drops the oldest buffer. For example, duration 5 with stamps 0, 3, 7 removes 0
                // and leaves a span of 4.
                bufferQueue.TryDequeue(out old);
            }
        }
    }
}
