namespace AcsCore.MediaFileFormat.Index
{
    using System;

    /// <summary>
    /// Defines a utility which is able to write index frame headers into media format index
    /// sections.
    /// </summary>
    public interface IIndexFormatWriter
    {
        /// <summary>
        /// Determines the index of the specified frame header in a container of headers.
        /// </summary>
        /// <param name="frame">
        /// The frame header to add to the index.
        /// </param>
        void AddFrame(IndexFrameHeader frame);

        /// <summary>
        /// Closes the current section.
        /// </summary>
        void CloseSection();

        /// <summary>
        /// Starts adding all subsequently added headers to a new section.
        /// </summary>
        void StartSection();

        /// <summary>
        /// Makes sure everything has been processed.
        /// </summary>
        void Flush();
    }
}
