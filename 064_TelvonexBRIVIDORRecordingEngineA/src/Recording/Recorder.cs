/*
 * Decouples callers from disk writes: Write puts buffers on a bounded queue, and a dedicated
 * thread takes them one at a time and hands their bytes to a RecordingBlockWriter. After each
 * write the thread records how full the queue is, and Measurables reports the maximum of those
 * samples. Open must run before Write, Close or Measurables, because it creates the queue, the
 * token source and the sample list. Close stops intake, cancels and joins the thread, then closes
 * the writer. A failure on the write thread is kept in Error and is thrown to the caller on its
 * next Write.
 */
using System;
using System.Threading;
using System.Collections.Concurrent;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.Core.Logging;
using System.Linq;
using System.Collections.Generic;
using System.Management;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Util;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Recording
{
    class Recorder
    {
        PreciseClock preciseClock = new PreciseClock();
        RecordingBlockWriter recordingBlockWriter;

        Thread writeThread;
        /// <summary>
        /// Shared by caller threads (producers) and the write thread (consumer); replaced with a
        /// new instance on every Open.
        /// </summary>
        BlockingCollection<Buffer> blockingBufferQueue;
        CancellationTokenSource cancelationTokenSource;

        /// <summary>
        /// Created in Open, so reading Measurables before Open throws.
        /// </summary>
        SampleList bufferUsageSampleList;

        public Recorder(string path)
        {
            recordingBlockWriter = new RecordingBlockWriter(path, 100000000L); // 100 MByte block file (CIFS can't handle larger blocks when streaming media to store directly)
        }

        public Error Error { get; private set; }

        public IEnumerable<Measurable> Measurables 
        {
            get
            {
                var measurables = new List<Measurable>();

                if (bufferUsageSampleList.Count > 0)
                {
                    measurables.Add(new Measurable("storage_buffer_usage", "%", bufferUsageSampleList, Reports.ValueType.Max));
                }

                return measurables;
            }
        }

        public void Open(DateTime startTime)
        {
            try
            {
                bufferUsageSampleList = new SampleList(startTime);
                blockingBufferQueue = new BlockingCollection<Buffer>(300); // Blocks if 300 buffers are already in queue. Shouldn't ever happen.
                cancelationTokenSource = new CancellationTokenSource();

                writeThread = new Thread(new ThreadStart(ThreadWriteLoop));
                // The writer is opened before the thread starts, so the loop never writes to a
                // writer that is not open yet.
                recordingBlockWriter.Open();
                writeThread.Start();
            }
            catch (ErrorException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new ErrorException(new Error(ErrorCode.Recording, exc.Message), exc);
            }
        }

        public void Write(Buffer buffer)
        {
            if (Error != null)
            {
                throw new ErrorException(Error); // No need to wait for blocking collection to process since something has gone wrong.
            }

            try
            {
                // When the queue is full, Add blocks until the write thread takes a buffer; if
                // Close cancels the token meanwhile, the cancellation is swallowed and this buffer
                // is not queued.
                blockingBufferQueue.Add(buffer, cancelationTokenSource.Token);
            }
            catch (OperationCanceledException) { }
        }

        public void Close()
        {
            blockingBufferQueue.CompleteAdding();
            // Cancelling after CompleteAdding ends the loop at its next check or inside Take, so
            // buffers still waiting in the queue at that point are not written.
            cancelationTokenSource.Cancel();

            if (writeThread.IsAlive)
            {
                writeThread.Join();
            }

            // The writer is closed only after the thread has ended, so no write can overlap the
            // close.
            recordingBlockWriter.Close();
        }

        void ThreadWriteLoop()
        {
            try
            {
                while (!cancelationTokenSource.Token.IsCancellationRequested)
                {
                    var buffer = blockingBufferQueue.Take(cancelationTokenSource.Token);

                    recordingBlockWriter.Write(buffer.Data);

                    var now = preciseClock.Now;
                    // Fill level as a percentage of the capacity of 300, measured after this
                    // buffer is written; for example 30 buffers still waiting gives 10.0.
                    var bufferUsage = 100.0 * blockingBufferQueue.Count / blockingBufferQueue.BoundedCapacity;
                    bufferUsageSampleList.Add(new Sample(now, bufferUsage));
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception exc)
            {
                // Storing the error ends the loop; Write sees the non-null Error and throws
                // instead of queuing more data.
                Error = new Error(ErrorCode.Recording, exc.Message);
            }
        }
    }
}
