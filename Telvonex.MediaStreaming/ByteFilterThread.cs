using System;
using System.Threading;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Pumps bytes from Input to Output on its own thread, one read of at most the buffer size at a time, until the
    /// input reports no more bytes (a read of 0) or the thread is interrupted. Interrupt ends the source's streaming
    /// first, so a blocked read returns.
    /// </summary>
    public class ByteFilterThread : IFilterThread
    {
        private readonly ThreadPriority priority;
        private readonly int bufferSize;
        private readonly object syncRoot = new object();
        private Thread thread;
        private volatile bool interrupted;

        public ByteFilterThread(ThreadPriority priority, int bufferSize = 8192)
        {
            this.priority = priority;
            this.bufferSize = bufferSize;
        }

        public event EventHandler Started;

        public event EventHandler Stopped;

        public event EventHandler ErrorOccurred;

        public string ThreadName { get; set; }

        public IByteReadFilter Input { get; set; }

        public ISourceFilter Source { get; set; }

        public IWriteFilter<byte[]> Output { get; set; }

        public void Start()
        {
            lock (syncRoot)
            {
                interrupted = false;
                thread = new Thread(Run) { Name = ThreadName, Priority = priority, IsBackground = true };
                thread.Start();
            }
        }

        public void Interrupt()
        {
            Thread running;
            lock (syncRoot)
            {
                running = thread;
                interrupted = true;
            }

            if (running == null || !running.IsAlive)
            {
                return;
            }

            Source?.EndStreaming();
            if (running != Thread.CurrentThread)
            {
                running.Interrupt();
            }
        }

        private void Run()
        {
            try
            {
                Input.Start();
                Output.Start();
                Started?.Invoke(this, EventArgs.Empty);
                var buffer = new byte[bufferSize];
                while (!interrupted)
                {
                    int count = Input.Read(buffer, 0, buffer.Length);
                    if (count <= 0)
                    {
                        break;
                    }

                    var bytes = new byte[count];
                    Buffer.BlockCopy(buffer, 0, bytes, 0, count);
                    Output.Write(bytes);
                }

                Output.Stop();
            }
            catch (ThreadInterruptedException)
            {
                Log.Debug("{0} interrupted", ThreadName);
                StopOutputAfterInterrupt();
            }
            catch (Exception ex) when (!interrupted)
            {
                Log.Warn("{0} failed: {1}", ThreadName, ex);
                ErrorOccurred?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Log.Debug("{0} ended after interrupt: {1}", ThreadName, ex.Message);
            }

            if (interrupted)
            {
                // An interrupt that found the thread outside a wait is still pending: clear it before the handlers run.
                try
                {
                    Thread.Sleep(0);
                }
                catch (ThreadInterruptedException)
                {
                }
            }

            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private void StopOutputAfterInterrupt()
        {
            try
            {
                Output.Stop();
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }
}
