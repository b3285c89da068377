namespace AcsCore.MediaFileFormat.Metadata
{
    using JetBrains.Annotations;
    using System;
    using System.IO;

    /// <summary>
    /// Searches for recording streams with the provided arguments.
    /// </summary>
    public interface IMetadataStreamSearcher
    {
        /// <summary>
        /// Gets a recording stream starting at or before a timestamp.
        /// </summary>
        Stream GetMetadataStream(DateTime timestamp);
    }
}
