/*
 * Bounded hand-off between the threads that produce RTSP packets and the one that reads them.
 * Responses go into an unbounded queue that is always served first; interleaved data goes into a
 * second queue whose size is capped. dataInAnyQueue is signaled while either queue holds
 * something, and dataQueueNotFull is signaled while the data queue is below its cap. Data writers
 * and the reader wait on these events in 500 ms steps, so that Dispose and Shutdown are noticed;
 * after Shutdown, Read returns null once both queues stay empty.
 */
namespace MediaServer.MediaStreaming.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using Telvonex.Core.Logging;

    using MediaServer.Rtsp;
    using MediaServer.MediaStreaming.RtspOverHttp;

    /// <summary>
    /// Buffer for queuing up <see cref="RtspPacket"/> data packages
    /// </summary>
    public class RtspFrameBuffer : IRtspFrameWriteFilter, IRtspFrameReadFilter, IDisposable
    {
        /// <summary>
        /// The cap on queued data packets; responses do not count toward it.
        /// </summary>
        private readonly int maxPackagesInDataQueue;

        private readonly ILog log = Log.Create();

        /// <summary>
        /// Guards both queues, the event state and the disposed flag.
        /// </summary>
        private readonly object syncRoot = new object();

        private readonly Queue<RtspResponse> responses = new Queue<RtspResponse>();
        private readonly Queue<RtspInterleavedData> dataQueue = new Queue<RtspInterleavedData>();

        /// <summary>
        /// Starts unsignaled: nothing to read yet.
        /// </summary>
        private readonly ManualResetEvent dataInAnyQueue = new ManualResetEvent(false);
        /// <summary>
        /// Starts signaled: the empty data queue is open for writing.
        /// </summary>
        private readonly ManualResetEvent dataQueueNotFull = new ManualResetEvent(true);


        private bool disposed;

        /// <summary>
        /// Set without the lock; Read checks it only after a 500 ms wait times out.
        /// </summary>
        private bool shutdown;

        /// <summary>
        /// Initializes a new instance of the <see cref="RtspFrameBuffer"/> class.
        /// </summary>
        /// <param name="maxDataPackagesInBuffer">
        /// The maximum number of data packages (<see cref="RtspInterleavedData"/>) in buffer.
        /// </param>
        public RtspFrameBuffer(int maxDataPackagesInBuffer)
        {
            // The cap is stored as given, with no range check.
            this.maxPackagesInDataQueue = maxDataPackagesInBuffer;

            this.log.Debug("Creating");
        }

        /// <summary>
        /// Writes a <see cref="RtspResponse"/> object
        /// </summary>
        /// <param name="response">
        /// The response object to write
        /// </param>
        public void Write(RtspResponse response)
        {
            // Responses never block and are not bounded by the cap.
            lock (this.syncRoot)
            {
                // Writes after Dispose are silently dropped.
                if (!this.disposed)
                {
                    this.responses.Enqueue(response);
                    this.dataInAnyQueue.Set();
                }
            }
        }

        /// <summary>
        /// Shutdown all read operations avoiding blocking reads
        /// </summary>
        public void Shutdown()
        {
            // Does not wake a waiting reader; the reader notices within one 500 ms wait.
            this.shutdown = true;
        }

        /// <summary>
        /// Resets the buffer 
        /// </summary>
        public void Reset()
        {
            lock (this.syncRoot)
            {
                this.log.Debug("Reset");

                // do not reset the list of responses.
                this.dataQueue.Clear();
                // An empty data queue can always take writes again, which releases any blocked
                // writers.
                this.dataQueueNotFull.Set();

                // If we still got a response we don't reset
                // If the buffer contains a response the calling thread will not call Read
                if (this.responses.Count > 0)
                {
                    // Pending responses keep the read event signaled so the reader can still
                    // collect them.
                    this.dataInAnyQueue.Set();
                }
                else
                {
                    this.dataInAnyQueue.Reset();
                }
            }
        }

        /// <summary>
        /// Writes a data package
        /// </summary>
        /// <param name="rtspPacket">
        /// The packet data to write
        /// </param>
        /// <remarks>Blocks the calling thread if the queue is full until the queue is not full</remarks>
        public void Write(RtspInterleavedData rtspPacket)
        {
            // do not wrap this in the lock below, that would yield getting stuck
            // if the FrameBuffer is dropping packages because it is full
            try
            {
                // Waits outside the lock, because holding it would stop Read from draining the
                // queue and the writer would wait forever.
                while (!this.disposed && !this.dataQueueNotFull.WaitOne(500))
                {
                    // loop wait until not full...
                }  
            }
            catch (ObjectDisposedException e)
            {
                // The events are closed by Dispose during the wait; the disposed check below then
                // drops the packet.
                this.log.Debug("Exception when trying to Write RtspInterleavedData {0}", e);
            }

            lock (this.syncRoot)
            {
                // Dispose can complete between the wait and taking the lock.
                if (this.disposed) return;

                this.dataQueue.Enqueue(rtspPacket);
                this.dataInAnyQueue.Set();

                // If still not full, don't reset the event
                if (this.dataQueue.Count >= this.maxPackagesInDataQueue)
                {
                    this.dataQueueNotFull.Reset();
                } 
            }
        }

        /// <summary>
        /// Reads a data packet
        /// </summary>
        /// <returns>
        /// An <see cref="RtspPacket"/> object
        /// </returns>
        public RtspPacket Read()
        {
            // check if data is ready
            try
            {
                // Each 500 ms timeout rechecks disposal and shutdown instead of blocking
                // indefinitely.
                while(!this.disposed && !this.dataInAnyQueue.WaitOne(500))
                {
                    // if we already have received a shutdown and there are no packages to be return we need to quit waiting
                    // there might not be more packages to read and hence we need to shutdown!
                    lock (this.syncRoot)
                    {
                        // Ends the reader only after Shutdown and only while both queues are
                        // empty.
                        if (!this.disposed && this.shutdown && this.dataQueue.Count == 0 && this.responses.Count == 0)
                        {
                            // wait a little longer, maybe another thread is currently Writing...
                            if (this.dataInAnyQueue.WaitOne(250))
                            {
                                break;
                            }
                            return null;
                        }
                    }
                }
            }
            catch (ObjectDisposedException e)
            {
                // Waiting on events closed by Dispose throws; the disposed check below then
                // returns null.
                this.log.Debug("Exception when trying to Read RtspInterleavedData {0}", e);
            }

            // The buffer will always return RtspResponses first
            lock (this.syncRoot)
            {
                // A disposed buffer yields null, the same result as after Shutdown.
                if (this.disposed)
                {
                    return null;
                }

                RtspPacket rtspPacket = null;
                // Responses are dequeued before any data, even data queued earlier.
                if (this.responses.Count > 0)
                {
                    rtspPacket = this.responses.Dequeue();
                }
                else if (this.dataQueue.Count > 0)
                {
                    rtspPacket = this.dataQueue.Dequeue();
                    // With a cap of 3, dequeuing from a full queue leaves 2, so the gate reopens
                    // for writers.
                    if (this.dataQueue.Count < this.maxPackagesInDataQueue)
                    {
                        // if less than max queue size, open again for writing
                        this.dataQueueNotFull.Set();
                    }
                }
                else
                {
                    // Reached if the reader was woken while both queues were empty; returns null
                    // in that case.
                    this.log.Error("Expected data to be read but no data was available");
                }

                // The read event is cleared only when both queues are empty, so the next Read
                // blocks until a Write.
                if (this.responses.Count == 0 && this.dataQueue.Count == 0)
                {
                    this.dataInAnyQueue.Reset();
                }
                return rtspPacket;
            }
        }

        /// <summary>
        /// Starts the filter
        /// </summary>
        public void Start()
        {
            // Only logs; the buffer works without being started.
            this.log.Debug("Start");
        }

        /// <summary>
        /// Stops the filter
        /// </summary>
        public void Stop()
        {
            this.log.Debug("Stop");
        }

        /// <summary>
        /// Dispose the object and release resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the object and release resources.
        /// </summary>
        /// <param name="disposing">
        /// Indicating whether or not dispose was called from the dispose method.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose returns before taking the lock.
            if (this.disposed) return;

            lock (this.syncRoot)
            {
                if (disposing)
                {
                    this.log.Debug("Disposing");
                    // After closing, any wait on these events throws ObjectDisposedException,
                    // which Read and Write catch.
                    this.dataInAnyQueue.Close();
                    this.dataQueueNotFull.Close();
                }
                this.disposed = true;
            }
        }
    }
}
