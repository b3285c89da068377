using System;

namespace AcsCore.MediaFileFormat.Metadata
{
    /// <summary>
    /// Event arguments class for file write start event.
    /// </summary>
    public class MetadataFileWritingStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fileWriterId">File writer id.</param>
        public MetadataFileWritingStartedEventArgs(FileWriterId fileWriterId)
        {
            FileWriterId = fileWriterId;
        }

        public FileWriterId FileWriterId { get; private set; }
    }
}
