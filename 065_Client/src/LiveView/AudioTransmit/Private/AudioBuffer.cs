using Telvonex.Core.Contracts;
using System.Collections.Generic;
using System.Threading;

namespace Client.LiveView.AudioTransmit.Private
{
    /// <summary>
    /// Single-consumer queue of audio chunks; Add wakes one waiting TakeNext through the queue's
    /// monitor.
    /// </summary>
    internal class AudioBuffer
    {
        private readonly Queue<byte[]> audioQueue;
        private bool released;
        public AudioBuffer()
        {
            this.audioQueue = new Queue<byte[]>();
        }


        /// <summary>
        /// Add audio data to the audio buffer
        /// </summary>
        public void Add(byte[] audioData)
        {
            Parameter.RequiresNotNull(audioData);
            // Empty chunks are rejected so that a null from TakeNext is the only "nothing to send"
            // signal.
            Parameter.Requires(audioData.Length != 0);

            lock (this.audioQueue)
            {
                this.audioQueue.Enqueue(audioData);
                // Pulse wakes a single waiter, which suits one reader; a second reader could stay
                // blocked.
                Monitor.Pulse(this.audioQueue);
            }
        }

        /// <summary>
        /// Takes the next available audio data, blocks if no data is available to be taken
        /// </summary>
        /// <returns>Audio data if data is available otherwise null</returns>
        public byte[] TakeNext()
        {
            lock (this.audioQueue)
            {
                // Waits once rather than in a loop, so a wake from Release returns to the caller
                // instead of blocking again; once released no wait happens.
                if (this.audioQueue.Count == 0 && !this.released)
                {
                    Monitor.Wait(this.audioQueue);
                }

                // Reached after Release cleared the queue, so the caller gets null and can stop
                // reading.
                if (this.audioQueue.Count == 0)
                {
                    return null;
                }

                return this.audioQueue.Dequeue();
            }
        }

        /// <summary>
        /// Release all resources used by the audio buffer
        /// </summary>
        public void Release()
        {
            lock (this.audioQueue)
            {
                // Dropped chunks are never sent; the pulse then lets a blocked TakeNext return
                // null.
                this.audioQueue.Clear();
                this.released = true;
                Monitor.Pulse(this.audioQueue);
            }
        }
    }
}
