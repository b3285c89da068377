/*
 * Hands recorded audio blocks from a producer thread to a consumer thread through a queue that
 * also serves as the monitor lock. Add enqueues a block and pulses a waiter. TakeNext waits while
 * the queue is empty. Release drops any pending blocks and marks the buffer, so later takes return
 * null at once instead of blocking.
 */
using Telvonex.Core.Contracts;
using System.Collections.Generic;
using System.Threading;

namespace Client.Views.AudioTransmit.Private
{
    internal class AudioBuffer
    {
        private readonly Queue<byte[]> audioQueue;
        private bool released;

        public AudioBuffer()
        {
            audioQueue = new Queue<byte[]>();
        }

        public void Add(byte[] audioData)
        {
            Parameter.RequiresNotNull(audioData);
            // Empty arrays are rejected here.
            Parameter.Requires(audioData.Length != 0);
            lock (audioQueue)
            {
                audioQueue.Enqueue(audioData);
                Monitor.Pulse(audioQueue);
            }
        }

        public byte[] TakeNext()
        {
            lock (audioQueue)
            {
                if (audioQueue.Count == 0 && !released)
                {
                    // Waits once, woken by Add or Release. Once Release has been called no wait
                    // happens and null is returned for an empty queue.
                    Monitor.Wait(audioQueue);
                }

                if (audioQueue.Count == 0)
                {
                    return null;
                }

                return audioQueue.Dequeue();
            }
        }

        public void Release()
        {
            lock (audioQueue)
            {
                // Pending blocks are discarded, not handed to the reader.
                audioQueue.Clear();
                released = true;
                Monitor.Pulse(audioQueue);
            }
        }
    }
}
