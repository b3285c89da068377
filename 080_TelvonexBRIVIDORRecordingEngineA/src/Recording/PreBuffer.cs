/*
 * Keeps a sliding window of recent buffers whose timestamps span at most the given duration in
 * seconds.
 */
using System.Collections.Concurrent;
using System.Linq;

namespace Telvonex.Brividor.RecordingEngineAmp.Recording
{
    class PreBuffer
    {
        ConcurrentQueue<Buffer> bufferQueue;
        double duration; //in sec

        public PreBuffer(double duration)
        {
            this.duration = duration;
            bufferQueue = new ConcurrentQueue<Buffer>();
        }

        public void AddBuffer(Buffer buffer)
        {
            // A duration of zero turns the window off, so nothing is ever queued.
            if (duration == 0)
                return;
            bufferQueue.Enqueue(buffer);

            // Drops the oldest buffers until the span fits; e.g. duration 5 with timestamps 1, 3,
            // 7 removes the buffer at 1.
            while (bufferQueue.Last().Timestamp - bufferQueue.First().Timestamp > duration)
                bufferQueue.TryDequeue(out Buffer oldItem);
        }
    }
}
