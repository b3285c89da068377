namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Filter that monitors the incoming media frames for status frames, to alert of the change 
    /// in speed ratio, and forwards all frames to the next filter.
    /// </summary>
    public class StatusFrameFilter : IStatusFrameFilter
    {
        /// <summary>
        /// Set once; Start, Stop and Write need it set first.
        /// </summary>
        private IWriteFilter<MediaFrame> output;

        /// <summary>
        /// Occurs when the data rate limit status has be changed to <c>true</c> or <c>false</c>.
        /// </summary>
        public event EventHandler<EventArgs> IsDataRateLimitedChanged;

        /// <summary>
        /// Gets a value indicating whether this instance is playback data rate is or should be limited.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is data rate limited; otherwise, <c>false</c>.
        /// </value>
        public bool IsDataRateLimited { get; private set; }

        /// <summary>
        /// Gets the output to write all downloaded frames to.
        /// </summary>
        public IWriteFilter<MediaFrame> Output
        {
            get
            {
                return this.output;
            }

            set
            {
                if (this.output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                this.output = value;
            }
        }

        /// <summary>
        /// Starts the filter manually. 
        /// </summary>
        /// <remarks>This is intended for other components to call BaseFilter.Start(),
        /// which is required to correctly have the following filters running.</remarks>
        public void Start()
        {
            if (this.output == null)
            {
                throw new InvalidOperationException("Output filter has not been set.");
            }

            this.output.Start();            
        }

        /// <summary>
        /// Stops the filter manually. 
        /// </summary>
        /// <remarks>This is intended for other components to call WriteFilter.Stop(),
        /// which is required to correctly stop the following filters.</remarks>        
        public void Stop()
        {
            // Unlike Start, there is no null check here, so calling Stop before Output is set
            // throws.
            this.output.Stop();
        }

        /// <summary>
        /// Handles status frames and forwards all other frames to the output.
        /// </summary>
        /// <param name="mediaFrame">A single unit of frame.</param>
        public void Write(MediaFrame mediaFrame)
        {
            // Status frames are consumed here and never reach the output, so nothing past this
            // filter writes them.
            if (mediaFrame.MajorFormat == MajorFormat.Status)
            {
                this.HandleStatusFrame(mediaFrame);
                return;
            }

            // Pass the data to the next filter
            this.output.Write(mediaFrame);
        }

        /// <summary>
        /// Raises the <see cref="IsDataRateLimitedChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnIsDataRateLimitedChanged(EventArgs e)
        {
            this.RaiseEvent(this.IsDataRateLimitedChanged, e);
        }

        /// <summary>
        /// Raises the specified event handler.
        /// </summary>
        /// <typeparam name="T">The EventArgs to send along with the event.</typeparam>
        /// <param name="handler">The handler for the event.</param>
        /// <param name="e">The event arguments.</param>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Handles the status frame that has been received.
        /// </summary>
        /// <param name="mediaFrame">The status media frame.</param>
        private void HandleStatusFrame(MediaFrame mediaFrame)
        {
            // A status frame's data is one byte, 1 when the data rate limiter is dropping frames (StatusFrame).
            var isDataRateLimited = mediaFrame.GetData()[0] == 1;
            // The event fires only when the limited state flips, not for every status frame.
            if (isDataRateLimited != this.IsDataRateLimited)
            {
                this.IsDataRateLimited = isDataRateLimited;
                this.OnIsDataRateLimitedChanged(EventArgs.Empty);
            }
        }
    }
}
