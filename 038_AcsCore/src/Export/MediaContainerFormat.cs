namespace AcsCore.Export
{
    /// <summary>
    /// Defines the supported media container formats.
    /// </summary>
    public enum MediaContainerFormat
    {
        /// <summary>
        /// Asf format.
        /// </summary>
        Asf,
        /// <summary>
        /// Mp4 format.
        /// </summary>
        Mp4,
        /// <summary>
        /// Matroska format.
        /// </summary>
        Mkv,
    }
}
