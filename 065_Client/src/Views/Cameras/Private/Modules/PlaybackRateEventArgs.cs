using System;

namespace Client.Views.Cameras.Private.Modules
{
    /// <summary>
    /// This class is used to handle pausing and playing.
    /// It can also provide jumping to a specific timestamp.
    /// </summary>
    public class PlaybackRateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackRateEventArgs"/> class.
        /// </summary>
        /// <param name="isPaused">A value indicating whether the playback is paused.</param>
        /// <param name="playbackRate">The playback rate.</param>
        public PlaybackRateEventArgs(bool isPaused = false, double playbackRate = 1.0)
        {
            // Defaults give unpaused playback at normal speed.
            IsPaused = isPaused;
            PlaybackRate = playbackRate;
        }

        /// <summary>
        /// Gets or sets the timestamp to jump to. Always works based on server time. When null it will jump to live. Not a flag for pause since we want to pause without
        /// stopping camera streaming.
        /// </summary>
        public DateTime? Position { get; set; }

        /// <summary>
        /// Gets a value indicating whether or not the video playback is paused.
        /// </summary>
        public bool IsPaused { get; }

        /// <summary>
        /// Gets a value indicating the rate of playback.
        /// </summary>
        public double PlaybackRate { get; }
    }
}
