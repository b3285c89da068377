/*
 * Holds each frame on the writing thread until its StartTime, compared with DateTime.UtcNow, has
 * passed, then forwards it to the single downstream filter. Output must be assigned once, and
 * Start and Stop are passed on to it.
 */
using System;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;


namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// A media frame filter.
    /// Holds each media frame back until its start time has been reached and then passes it on.
    /// </summary>
    public class MediaFrameStartTimeWaitFilter : IWriteFilter<MediaFrame>
    {
        private IWriteFilter<MediaFrame> output;

        public IWriteFilter<MediaFrame> Output
        {
            get => output;
            set
            {
                // After a non-null output is assigned, any further assignment fails this
                // assertion.
                Asserter.Requires(output == null, "Output filter already set.");
                output = value;
            }
        }

        /// <inheritdoc />
        public void Start()
        {
            Log.Debug("Start");
            this.output.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            Log.Debug("Stop");
            this.output.Stop();
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem)
        {
            WaitUntilFrameStartTime(mediaItem);

            output.Write(mediaItem);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MediaFrameStartTimeWaitFilter), this.GetHashCode(), this.Output.GetFilterInfo());
        }

        private static void WaitUntilFrameStartTime(MediaFrame mediaItem)
        {
            // For example, a StartTime 200 ms ahead of now gives a 200 ms delay, while a frame
            // already due is forwarded at once.
            TimeSpan delay = mediaItem.StartTime - DateTime.UtcNow;
            if (delay > TimeSpan.Zero)
            {
                // This blocks the caller of Write, so upstream writes stall for the whole delay.
                Thread.Sleep(delay);
            }
        }
    }
}
