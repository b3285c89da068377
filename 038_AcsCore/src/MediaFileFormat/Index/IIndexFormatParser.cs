namespace AcsCore.MediaFileFormat.Index
{
    using System;
    using Telvonex.MediaStreaming;
    using JetBrains.Annotations;

    /// <summary>
    /// Parses the index format.
    /// </summary>
    public interface IIndexFormatParser
    {
        /// <summary>
        /// Gets the format version this was created to parse.
        /// </summary>
        uint FormatVersion { get; }

        /// <summary>
        /// Gets the start time according to the header.
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the stop time according to the header.
        /// </summary>
        [CanBeNull]
        DateTime? StopTime { get; }

        /// <summary>
        /// Gets the list of supported format versions.
        /// </summary>
        uint[] SupportedFormatVersions { get; }

        /// <summary>
        /// Gets the header of the media type index frame.
        /// </summary>
        IndexFrameHeader MediaTypeIndexHeader { get; }

        /// <summary>
        /// Initializes the parser.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Seeks to the specified time according to the specified options.
        /// </summary>
        /// <param name="time">Time to seek for.</param>
        /// <param name="startPosition">Strategy to use when selecting the start position for the recorded stream.</param>
        /// <param name="formatsToInclude">Major formats to include when seeking.</param>
        /// <returns>Whether the seek succeeded. May fail if the requested time is outside the recorded stream.</returns>
        bool Seek(DateTime time, StartPosition startPosition, [NotNull] MajorFormat[] formatsToInclude);

        /// <summary>
        /// Reads the header of the next index frame.
        /// </summary>
        [NotNull]
        IndexFrameHeader Read();

        /// <summary>
        /// Reads the header of the index frame before the one last read; null at the start of the current section.
        /// </summary>
        [CanBeNull]
        IndexFrameHeader ReadPrevious();
    }
}
