using System;
using System.Threading;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Runs a filter chain on a thread of its own: starts the input and the output, moves frames from Input to
    /// Output until the input ends its stream (an end-of-stream frame or no frame), then stops the output.
    /// Interrupt ends the run early through the source. Started, Stopped and ErrorOccurred are raised on the
    /// thread; Stopped follows every run, also one ended by an error.
    /// </summary>
    public class MediaFrameFilterThread : IFilterThread
    {
        private readonly ThreadPriority priority;
        private readonly object syncRoot = new object();
        private Thread thread;
        private volatile bool interrupted;

        public MediaFrameFilterThread(ThreadPriority priority)
        {
            this.priority = priority;
        }

        public event EventHandler Started;

        public event EventHandler Stopped;

        public event EventHandler ErrorOccurred;

        public string ThreadName { get; set; }

        public IMediaFrameReadFilter Input { get; set; }

        public ISourceFilter Source { get; set; }

        public IWriteFilter<MediaFrame> Output { get; set; }

        public void Start()
        {
            lock (syncRoot)
            {
                interrupted = false;
                thread = new Thread(Run) { Name = ThreadName, Priority = priority, IsBackground = true };
                thread.Start();
            }
        }

        /// <summary>
        /// Asks the running thread to stop: the source ends its stream and a wait inside the chain is broken off.
        /// </summary>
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
                while (!interrupted)
                {
                    var frame = Input.Read();
                    if (frame == null || frame.MajorFormat == MajorFormat.EndOfStream)
                    {
                        break;
                    }

                    Output.Write(frame);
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
