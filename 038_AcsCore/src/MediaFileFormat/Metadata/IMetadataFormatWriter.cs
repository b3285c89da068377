namespace AcsCore.MediaFileFormat.Metadata
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    ///     Manages write access to recorded metadata stream.
    /// </summary>
    public interface IMetadataFormatWriter
    {
        /// <summary>
        ///     Gets the timestamp for the last frame written </summary>
        DateTime LastMediaFrameStartTime { get; }

        /// <summary>
        ///     Gets the current write position.
        /// </summary>
        long CurrentPosition { get; }

        /// <summary>
        ///     Writes a media frame to file.
        /// </summary>
        /// <returns>The number of bytes written.</returns>
        long AddMetadataFrame(MediaFrame mediaFrame);

        /// <summary>
        ///     Flushes the data to the underlying stream.
        /// </summary>
        void Flush();
    }
}
