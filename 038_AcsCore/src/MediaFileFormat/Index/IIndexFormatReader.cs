namespace AcsCore.MediaFileFormat.Index
{
    using Telvonex.MediaStreaming;
    using JetBrains.Annotations;
    using System;

    /// <summary>
    /// Defines a utility that reads frame headers from a stream.
    /// </summary>
    public interface IIndexFormatReader
    {
        /// <summary>
        /// Gets the format version this was created to parse.
        /// </summary>
        uint FormatVersion { get; }

        /// <summary>
        /// Gets the current media type frame.
        /// </summary>
        IndexFrameHeader MediaTypeIndexHeader { get; }

        /// <summary>
        /// Seeks to the specified time according to the specified options.
        /// </summary>
        /// <param name="time">Time to seek for.</param>
        /// <param name="startPosition">Strategy to use when selecting the start position for the recorded stream.</param>
        /// <param name="formatsToInclude">Major formats to include when seeking.</param>
        /// <returns>Whether the seek succeeded. May fail if the requested time is outside the recorded stream.</returns>
        bool Seek(DateTime time, StartPosition startPosition, [NotNull] MajorFormat[] formatsToInclude);

        /// <summary>
        /// Reads the header of the next media frame.
        /// </summary>
        [NotNull]
        IndexFrameHeader Read();

        /// <summary>
        /// Reads the header of the frame before the one last read; null at the start of the current section.
        /// </summary>
        [CanBeNull]
        IndexFrameHeader ReadPrevious();
    }
}
