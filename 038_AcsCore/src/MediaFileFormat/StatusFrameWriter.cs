using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Inserts a status frame after every 10 frames written to the output filter.
    /// </summary>
    public class StatusFrameWriter : IMediaFrameWriteFilter
    {
        const int StatusFrameInterval = 10;
        private readonly MediaFrameDataRateLimiter mediaFrameDataRateLimiter;
        private IMediaFrameWriteFilter output;
        private int frameCounter;

        ///<summary>
        /// Initializes a new instance of the <see cref="StatusFrameWriter"/> class.
        ///</summary>
        public StatusFrameWriter(MediaFrameDataRateLimiter mediaFrameDataRateLimiter)
        {
            this.mediaFrameDataRateLimiter = mediaFrameDataRateLimiter;
        }

        /// <summary>
        /// Gets the output filter.
        /// </summary>
        /// <remarks>
        /// The output filter must be set before starting the pipeline.
        /// The output filter cannot be reassigned once set.
        /// </remarks>
        public IMediaFrameWriteFilter Output
        {
            get { return this.output; }

            set
            {
                // Once set, the output cannot be replaced, even with null.
                if (this.output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                this.output = value;
            }
        }

        /// <inheritdoc/>
        public void Start()
        {
            if (this.output == null)
            {
                throw new InvalidOperationException("Output filter has not been set.");
            }

            Log.Debug("Start");

            // Resetting on Start makes each run count its first 10 frames afresh.
            this.frameCounter = 0;
            this.output.Start();
        }

        /// <inheritdoc/>
        public void Stop()
        {
            Log.Debug("Stop");

            this.output.Stop();
        }

        /// <inheritdoc/>
        public void Write(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, "mediaFrame");

            this.output.Write(mediaFrame);
            this.frameCounter++;

            // The counter resets after each status frame, so one status frame follows every 10
            // media frames, e.g. after frames 10, 20 and 30.
            if (this.frameCounter == StatusFrameInterval)
            {
                this.WriteStatusFrame();
                this.frameCounter = 0;
            }
        }

        private void WriteStatusFrame()
        {
            bool dataRateLimitActive = false;

            // The rate limiter is optional; without it the status frame always reports no
            // limiting.
            if (this.mediaFrameDataRateLimiter != null)
            {
                dataRateLimitActive = this.mediaFrameDataRateLimiter.IsDataRateLimited;
            }

            // The status frame goes straight to the output and is not counted toward the next
            // interval.
            this.output.Write(new StatusFrame(dataRateLimitActive));
        }
    }
}
