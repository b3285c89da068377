/*
 * Decouples producers from disk writes. Write puts buffers into a bounded blocking queue, and a
 * dedicated thread started by Open takes them and passes their data to a RecordingBlockWriter.
 * After each write the thread samples the queue fill level, which Measurables reports as its
 * maximum. A failure on that thread is stored in Error and rethrown to the next Write caller.
 * Calls must follow the order Open, Write, Close, then Dispose.
 */
using Telvonex.Brividor.RecordingEngineAmp.Reports;
using Telvonex.Brividor.RecordingEngineAmp.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Telvonex.Brividor.RecordingEngineAmp.Recording
{
    class Recorder : IDisposable
    {
        RecordingBlockWriter recordingBlockWriter;
        Thread writeThread;
        BlockingCollection<Buffer> blockingBufferQueue;
        CancellationTokenSource cancelationTokenSource;

        /// <summary>
        /// Created by Open, so Measurables may only be read after Open.
        /// </summary>
        SampleItems bufferUsageSamples;
        bool isDisposed;
        PreciseClock preciseClock = new PreciseClock();

        public Recorder(string path)
        {
            recordingBlockWriter = new RecordingBlockWriter(path, 100000000);
        }

        public Error Error { get; private set; }

        public IEnumerable<Measurable> Measurables
        {
            get
            {
                List<Measurable> measurables = new List<Measurable>();

                // Nothing is reported until the writer thread has written at least one buffer.
                if (this.bufferUsageSamples.Count > 0)
                {
                    measurables.Add(new Measurable("storage_buffer_usage", "%", this.bufferUsageSamples, Reports.ValueType.Max));
                }

                return measurables;
            }
        }

        public void Open(DateTime startTime)
        {
            try
            {
                bufferUsageSamples = new SampleItems(startTime);

                // The capacity is 300 buffers, so once the queue is full, Add blocks the producer
                // until the thread takes an item or Close cancels.
                blockingBufferQueue = new BlockingCollection<Buffer>(300);
                cancelationTokenSource = new CancellationTokenSource();
                writeThread = new Thread(ThreadWriteLoop);

                // The first block file is opened before the thread starts, so the loop always has
                // a stream to write to.
                recordingBlockWriter.Open();
                writeThread.Start();
            }
            catch (ErrorException)
            {
                // An ErrorException already carries its code and passes through unchanged; any
                // other exception is wrapped with ErrorCode.Recording.
                throw;
            }
            catch (Exception ex)
            {
                throw new ErrorException(new Error(ErrorCode.Recording, ex.Message), ex);
            }
        }

        public void Write(Buffer buffer)
        {
            // This is where a failure on the writer thread surfaces to the producer.
            if (this.Error != null)
                throw new ErrorException(this.Error);
            try
            {
                // If Close cancels while Add is blocked, the buffer is dropped without an error.
                blockingBufferQueue.Add(buffer, cancelationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void Close()
        {
            // Completing the queue and then cancelling wakes both a thread blocked in Take and a
            // producer blocked in Add.
            blockingBufferQueue.CompleteAdding();
            cancelationTokenSource.Cancel();

            // Join ensures the writer thread no longer uses recordingBlockWriter before it is
            // closed.
            if (writeThread.IsAlive)
                writeThread.Join();

            recordingBlockWriter.Close();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// isDisposed makes repeated Dispose calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose managed code
                    DisposeManagedResources();
                }

                isDisposed = true;
            }
        }

        /// <summary>
        /// Close should run first, because the writer thread uses both the queue and the token
        /// source.
        /// </summary>
        private void DisposeManagedResources()
        {
            if (blockingBufferQueue != null)
                blockingBufferQueue.Dispose();
            if (cancelationTokenSource != null)
                cancelationTokenSource.Dispose();
        }

        private void ThreadWriteLoop()
        {
            try
            {
                while (!cancelationTokenSource.Token.IsCancellationRequested)
                {
                    // After cancellation, Take throws OperationCanceledException, which ends the
                    // loop quietly.
                    Buffer buffer = blockingBufferQueue.Take(cancelationTokenSource.Token);
                    recordingBlockWriter.Write(buffer.Data);

                    DateTime time = this.preciseClock.Now;
                    // The fill level is a percentage; e.g. 150 items left of a capacity of 300
                    // gives 100*150/300.0 = 50.
                    double value = 100*blockingBufferQueue.Count / (double)blockingBufferQueue.BoundedCapacity;
                    bufferUsageSamples.Add(new Sample(time, value));
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception ends the thread, and the stored error makes every later
                // Write throw.
                Error = new Error(ErrorCode.Recording, ex.Message);
            }
        }
    }
}
