namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Manages read access to recorded frames.
    /// </summary>
    public interface IMediaFormatReader
    {
        /// <summary>
        /// Gets or sets the position in bytes from the beginning of the media recording.
        /// </summary>
        long Position { get; set; }

        /// <summary>
        /// Gets one frame from the recording at the specific position.
        /// </summary>
        /// <remarks>
        /// This method must be implemented in a thread safe way. Multiple then can be called by
        /// multiple threads.
        /// </remarks>
        /// <param name="offset">The position to read frame from.</param>
        /// <returns>A frame after that position.</returns>
        StoredMediaFrame GetFrame(long offset);

        /// <summary>
        /// Gets the next frame in order.
        /// </summary>
        /// <remarks>
        /// This method must be used from a single thread only, since it depends on an internal end-position pointer.
        /// </remarks>
        StoredMediaFrame GetFrame();
    }
}
