namespace AcsCore.MediaFileFormat
{
    /// <summary>
    ///     Represents the version of the media file format.
    /// </summary>
    public enum MediaFileFormatVersion
    {
        /// <summary>
        ///     Original version. Not used.
        /// </summary>
        Version0 = 0,

        /// <summary>
        ///     Video enum as ulong.
        /// </summary>
        Version1 = 1,

        /// <summary>
        ///     H.264 moved into separate section.
        /// </summary>
        Version2 = 2,

        /// <summary>
        ///     AAC header info is removed from stored frames.
        /// </summary>
        Version3 = 3,

        /// <summary>
        ///     No more fixed position for AAC media type. Mpeg1 as AudioEncoding. Stream rotation field added.
        /// </summary>
        Version4 = 4,

        /// <summary>
        ///     Added new index sections support.
        /// </summary>
        Version5 = 5
    }
}
