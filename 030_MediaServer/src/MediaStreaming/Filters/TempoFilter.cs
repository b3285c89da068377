/*
 * Paces MediaFrames to real time before passing them to the next write filter. A frame's StartTime
 * offset from firstFrameTimeStamp is compared with the wall time since startTime, multiplied by
 * speed; the frame may run ahead by currentSendAdvanceBuffer, and otherwise the writing thread
 * sleeps, at most 1 s per frame and interruptibly by Stop. A small state machine driven by
 * PreparePaused and PreparePausedAndMoved restarts this clock after a pause or a seek, and
 * changing Speed rebases the clock so the time already played is kept. In Pull mode and for
 * EndOfMedia, frames are forwarded without waiting.
 */
namespace MediaServer.MediaStreaming.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Tempo filter used to control data stream rate
    /// </summary>
    public class TempoFilter : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// The configured lead, restored by a seek.
        /// </summary>
        private readonly TimeSpan sendAdvanceBuffer;

        private readonly IWriteFilter<MediaFrame> output; 

        /// <summary>
        /// Stop sets it to cut a pacing sleep short, and Start resets it. As an AutoResetEvent, one
        /// signal releases only one waiting Write.
        /// </summary>
        private readonly AutoResetEvent stop = new AutoResetEvent(false);

        /// <summary>
        /// Guards the clock fields, the state and the calls to output.
        /// </summary>
        private readonly object syncRoot = new object();

        private bool disposed;

        /// <summary>
        /// Holds the current send advance buffer.
        /// </summary>
        private TimeSpan currentSendAdvanceBuffer;

        /// <summary>
        /// The media time that maps to startTime on the wall clock.
        /// </summary>
        private DateTime firstFrameTimeStamp = DateTime.MinValue;

        /// <summary>
        /// Defaults to NotStarted, so the first frame starts the clock.
        /// </summary>
        private FilterState filterState;        

        /// <summary>
        /// StartTime of the last forwarded frame; after a pause, frames up to it are skipped.
        /// </summary>
        private DateTime latestFrameTimeStamp = DateTime.MinValue;

        /// <summary>
        /// Wall-clock UTC time at which firstFrameTimeStamp was current; MinValue means the clock
        /// is not running.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;

        /// <summary>
        /// Media seconds played per wall-clock second.
        /// </summary>
        private double speed = 1.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="TempoFilter"/> class.
        /// </summary>
        /// <param name="output">
        /// Next write filter in the chain.
        /// </param>
        /// <param name="sendAdvanceBuffer">
        /// Time span declaring how many data to send ahead of the stream rate.
        /// </param>
        public TempoFilter(IWriteFilter<MediaFrame> output, TimeSpan sendAdvanceBuffer)
        {
            this.output = output;
            this.sendAdvanceBuffer = sendAdvanceBuffer;

            // Starts with the full lead; a pause sets it to zero.
            this.currentSendAdvanceBuffer = sendAdvanceBuffer;
            this.firstFrameTimeStamp = DateTime.MinValue;
            this.disposed = false;
        }

        private enum FilterState
        {
            /// <summary>
            /// No frame forwarded yet.
            /// </summary>
            NotStarted,

            /// <summary>
            /// After PreparePaused: the clock restarts at the first frame newer than the last one
            /// forwarded.
            /// </summary>
            WasPaused,

            /// <summary>
            /// After PreparePausedAndMoved: firstFrameTimeStamp already holds the new position, and
            /// the clock restarts on the next frame.
            /// </summary>
            WasPausedAndMoved,

            /// <summary>
            /// The clock is running and frames are paced against it.
            /// </summary>
            Running
        }

        /// <summary>
        /// Gets or sets a value indicating whether to pull (true) or push (false)
        /// </summary>
        public bool Pull { get; set; }

        /// <summary>
        /// Gets or sets the current speed of the <see cref="TempoFilter"/>
        /// </summary>
        public double Speed
        {
            get
            {
                // Read without the lock.
                return this.speed;
            }

            set
            {
                lock (this.syncRoot)
                {
                    // Before the rate changes, time played so far is folded in at the old rate: at
                    // speed 1.0 with 4 s elapsed, firstFrameTimeStamp moves forward 4 s and
                    // startTime becomes now, so only later time counts at the new rate.
                    if (this.filterState == FilterState.Running && this.startTime != DateTime.MinValue)
                    {
                        var now = DateTime.UtcNow;
                        this.firstFrameTimeStamp += TimeSpan.FromMilliseconds((now - this.startTime).TotalMilliseconds * this.speed);
                        this.startTime = now;
                    }

                    // Clamped to at least 0.01, so 0 or a negative value slows the clock instead
                    // of stopping or reversing it.
                    this.speed = Math.Max(0.01, value);
                }
            }
        }

        /// <summary>
        /// Prepare for paused state
        /// </summary>
        public void PreparePaused()
        {
            lock (this.syncRoot)
            {
                Log.Debug("PreparePaused");

                // A seek followed by a pause keeps the seek's prepared position instead of
                // clearing it.
                if (this.filterState == FilterState.WasPausedAndMoved)
                {
                    Log.Debug("PreparePaused after PreparePausedAndMoved");
                    // This is if we first press seek and then pause the video
                    return;
                }

                this.filterState = FilterState.WasPaused;
                this.firstFrameTimeStamp = DateTime.MinValue;
                this.startTime = DateTime.MinValue;
                // With no lead after a pause, frames following the resume are paced exactly, with
                // nothing sent ahead.
                this.currentSendAdvanceBuffer = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Prepare for paused and moved state
        /// </summary>
        /// <param name="newPosition">
        /// The new position at which we want to continue to stream.
        /// </param>
        public void PreparePausedAndMoved(DateTime newPosition)
        {
            Log.Debug("PreparePaused");

            lock (this.syncRoot)
            {
                // A seek restores the full lead that a pause had cleared.
                this.currentSendAdvanceBuffer = this.sendAdvanceBuffer;
                this.filterState = FilterState.WasPausedAndMoved;
                this.firstFrameTimeStamp = newPosition;
                // Cleared because the WasPaused skip test is not used in this state.
                this.latestFrameTimeStamp = DateTime.MinValue;
                // The clock starts on the first frame after the seek.
                this.startTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Write a media iten to filter
        /// </summary>
        /// <param name="mediaItem">
        /// The media item to write.
        /// </param>
        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            var sleepTime = TimeSpan.Zero;

            lock (this.syncRoot)
            {
                // EndOfMedia goes straight through under the lock, with no pacing and no state
                // change.
                if (mediaItem is EndOfMedia)
                {
                    // Send immediately, don't wait for speed clock
                    this.output.Write(mediaItem);
                    return;
                }

                // Running has no case, so the existing clock carries on.
                switch (this.filterState)
                {
                    case FilterState.NotStarted:
                        // First frame in the stream, initialize
                        this.startTime = DateTime.UtcNow;
                        this.firstFrameTimeStamp = mediaItem.StartTime;
                        break;

                    case FilterState.WasPausedAndMoved:
                        // First frame after moving the time stamp, initialize
                        this.startTime = DateTime.UtcNow;
                        break;

                    case FilterState.WasPaused:
                        // Frames at or before the last forwarded one are dropped while the state
                        // stays WasPaused, so a resume sends only frames not yet shown.
                        if (mediaItem.StartTime <= this.latestFrameTimeStamp)
                        {
                            // Just display new frames
                            return;
                        }

                        // To avoid initialize again even tho did not move the frame, but was paused and is resumed, need to initialize only once in this state.
                        this.startTime = DateTime.UtcNow;
                        this.firstFrameTimeStamp = mediaItem.StartTime;
                        break;
                }

                this.filterState = FilterState.Running;

                // reset when stream finished
                if (mediaItem is EndOfMedia || this.Pull)
                {
                    sleepTime = TimeSpan.Zero;
                }
                else
                {
                    // hoe long has the stream been a running
                    var totalStreamPlayTime = mediaItem.StartTime - this.firstFrameTimeStamp;

                    // get the time is it since we got the first item
                    var currentTime = TimeSpan.FromMilliseconds((DateTime.UtcNow - this.startTime).TotalMilliseconds * this.speed);

                    // Example: the frame is 5 s after firstFrameTimeStamp, the lead is 2 s, speed
                    // is 1.0 and 1 s has elapsed, so 1 s is less than 3 s and the sleep is 2 s; a
                    // frame within the lead gets no sleep.
                    if (currentTime < (totalStreamPlayTime - this.currentSendAdvanceBuffer))
                    {
                        sleepTime = totalStreamPlayTime - this.currentSendAdvanceBuffer - currentTime;                        
                    }
                }
            }

            if (sleepTime.TotalMilliseconds > 0)
            {
                // The cap means a frame more than 1 s early is still forwarded after 1 s; the
                // frames that follow then sleep longer.
                if (sleepTime > TimeSpan.FromSeconds(1))
                {
                    sleepTime = TimeSpan.FromSeconds(1);
                }
                
                try
                {
                    // Sleeping outside the lock lets Stop, Speed and the Prepare methods run
                    // meanwhile; a Stop signal ends the wait and drops this frame.
                    if (!this.disposed && this.stop.WaitOne(sleepTime))
                    {
                        return;
                    }
                }
                catch (ObjectDisposedException e)
                {
                // The event was closed by Dispose during the wait; the frame is dropped.
                Log.Debug("Exception {0} when trying to Write MediaFrame", e);

                    return;
                }

                // else release the mediaItem
            }

            lock (this.syncRoot)
            {
                // Checked again after the sleep: a PreparePaused, PreparePausedAndMoved or Dispose
                // made during the wait drops this frame.
                if (this.disposed || this.filterState != FilterState.Running)
                {
                    return;
                }

                // Stored for the WasPaused skip test.
                this.latestFrameTimeStamp = mediaItem.StartTime;
                this.output.Write(mediaItem);
            }
        }

        /// <summary>
        /// Starts the processing
        /// </summary>
        public void Start()
        {
            // Starts the next filter in the chain before clearing any earlier Stop signal.
            this.output.Start();
            lock (this.syncRoot)
            {
                if (this.disposed) return;

                this.stop.Reset();
            }
        }

        /// <summary>
        /// Stops the processing
        /// </summary>
        public void Stop()
        {
            lock (this.syncRoot)
            {
                // Stops the next filter even if this one is already disposed, and does so before
                // the disposed check.
                this.output.Stop();

                if (this.disposed) return;

                // Ends any pacing sleep in progress, and that frame is dropped.
                this.stop.Set();
            }
        }

        /// <summary>
        /// Gets detailed information about a filter.
        /// </summary>
        /// <returns>
        /// A FilterInfo object.
        /// </returns>
        public FilterInfo GetFilterInfo()
        {
            var data = new Dictionary<string, string>
                {
                    { "sendAdvanceBuffer", string.Format("{0}", this.sendAdvanceBuffer)}
                };

            // Nests the next filter's info, so a call on the first filter describes the whole
            // chain.
            return new FilterInfo("TempoFilter", this.GetHashCode(), data, new FilterInfo[] { this.output.GetFilterInfo() });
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
                    // A Write waiting on the closed event then gets ObjectDisposedException, which
                    // drops its frame.
                    this.stop.Close();
                }
                this.disposed = true;
            }
        }
    }
}
