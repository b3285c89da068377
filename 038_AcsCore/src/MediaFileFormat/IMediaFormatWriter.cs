namespace AcsCore.MediaFileFormat
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    ///     Manages write access to recorded frames.
    /// </summary>
    public interface IMediaFormatWriter
    {
        /// <summary>
        ///     Gets the start time of the last frame written </summary>
        DateTime LastMediaFrameStartTime { get; }

        /// <summary>
        ///     Gets the current write position in bytes.
        /// </summary>
        long CurrentPosition { get; }

        /// <summary>
        ///     Writes a media frame to file.
        /// </summary>
        /// <returns>Number of written bytes.</returns>
        long AddMediaFrame(MediaFrame mediaFrame);

        /// <summary>
        ///     Flushes the data to the underlying stream.
        /// </summary>
        void Flush();
    }
}
