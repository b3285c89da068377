using System;

namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// Holds the playback speed, selected camera count and server-side limits, and derives
    /// per-camera data and frame rates from them.
    /// </summary>
    public class PlaybackQuality
    {
        private double speedRatio = 1;
        private int cameraCount = 1; 

        public event EventHandler<EventArgs> MaxRatesChanged;

        /// <summary>
        /// Gets the amount of slow down or speed up that the video is playing in.
        /// </summary>
        public double SpeedRatio
        {
            get
            {
                return this.speedRatio;
            }

            set
            {
                // Must stay positive because DataRate and FrameRate divide by it.
                Telvonex.Core.Contracts.Parameter.Requires(value > 0);
                // The event fires only on an actual change, so setting the same value twice does
                // not trigger a refetch.
                if (speedRatio != value)
                {
                    this.speedRatio = value;
                    this.OnMaxRatesChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the amount of camera are currently selected.
        /// </summary>
        public int CameraCount
        {
            get
            {
                return this.cameraCount;
            }

            set
            {
                // Must stay positive because the per-camera rates divide by it.
                Telvonex.Core.Contracts.Parameter.Requires(value > 0);
                if (cameraCount != value)
                {
                    this.cameraCount = value;
                    this.OnMaxRatesChanged(EventArgs.Empty);
                }
            }
        }

        private uint maxTotalDataRate;
        public uint MaxTotalDataRate
        {
            get
            {
                return this.maxTotalDataRate;
            }

            set
            {
                if (maxTotalDataRate != value)
                {
                    this.maxTotalDataRate = value;
                    this.OnMaxRatesChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum frame rate that the camera should handle.
        /// </summary>
        public uint MaxCameraFrameRate { get; set; }

        private uint maxTotalFrameRate;
        public uint MaxTotalFrameRate
        {
            get
            {
                return this.maxTotalFrameRate;
            }

            set
            {
                if (maxTotalFrameRate != value)
                {
                    this.maxTotalFrameRate = value;
                    this.OnMaxRatesChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the amount of data in bytes per item duration that can be read from the server.
        /// </summary>
        public uint DataRate
        {
            get
            {
                // The total limit is shared evenly across cameras and shrinks as speed rises.
                // Example: 8000000 at speed 2 with 4 cameras gives 1000000. Fractions are
                // truncated toward zero.
                return (uint) (this.MaxTotalDataRate/this.speedRatio/cameraCount);
            }
        }

        /// <summary>
        /// Gets the maximum frame rate that should be returned from the server.
        /// </summary>
        public double FrameRate
        {
            get
            {
                // Takes the tighter of the per-camera cap and the per-camera share of the total.
                // Example: camera cap 30, total 60, speed 2, 3 cameras gives min(15, 10) = 10.
                return Math.Min(this.MaxCameraFrameRate / this.speedRatio, 
                    this.MaxTotalFrameRate / this.speedRatio / cameraCount);
            }
        }

        /// <summary>
        /// Raises the <see cref="MaxRatesChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnMaxRatesChanged(EventArgs e)
        {
            this.RaiseEvent(this.MaxRatesChanged, e);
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
    }
}
