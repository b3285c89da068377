namespace AcsCore.MediaFileFormat
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="IRecordingStreamProvider.RenewalRequested" /> event.
    /// </summary>
    public class RenewalRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RenewalRequestEventArgs" /> class.
        /// </summary>
        /// <param name="timestamp">
        /// The timestamp streams are renewed at. This timestamp will become a stream stamp for the new streams.
        /// </param>
        public RenewalRequestEventArgs(DateTime timestamp)
        {
            // The new streams are stamped with this time.
            Timestamp = timestamp;
        }

        /// <summary>
        /// Gets the timestamp streams are renewed at.
        /// </summary>
        public DateTime Timestamp { get; }
    }
}
