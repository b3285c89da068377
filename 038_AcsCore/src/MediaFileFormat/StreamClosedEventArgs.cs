namespace AcsCore.MediaFileFormat
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="MultipleFileWriter.StreamClosed" /> event.
    /// </summary>
    public class StreamClosedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamClosedEventArgs" /> class.
        /// </summary>
        /// <param name="stopTime">
        /// The timestamp the last frame was added to the streams.
        /// </param>
        public StreamClosedEventArgs(DateTime? stopTime)
        {
            // Null when the stream ended before any files were written.
            StopTime = stopTime;
        }

        /// <summary>
        /// Gets the timestamp the last frame was added to the streams.
        /// </summary>
        public DateTime? StopTime { get; }
    }
}
