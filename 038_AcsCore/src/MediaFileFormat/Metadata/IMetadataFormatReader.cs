namespace AcsCore.MediaFileFormat.Metadata
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Manage read access to metadata.
    /// </summary>
    public interface IMetadataFormatReader
    {
        /// <summary>
        /// Gets or sets the position in bytes from the beginning of the recording.
        /// </summary>
        long Position { get; set; }

        /// <summary>
        /// Gets the metadata.
        /// </summary>
        /// <returns>
        /// The <see cref="MediaFrame"/>.
        /// </returns>
        MediaFrame GetFrame();

        /// <summary>
        /// Set the time when playback will begin. Metadata frames upcoming to _startTime is discarded 
        /// </summary>
        /// <param name="startTime"></param>
        void SetStartTime(DateTime startTime);
    }
}
