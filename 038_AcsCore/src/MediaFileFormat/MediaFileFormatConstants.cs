namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Defines constants used in the TELVONEX media file format implementation.
    /// </summary>
    public static class MediaFileFormatConstants
    {
        /// <summary>
        ///     Gets the default media file suffix.
        /// </summary>
        public const string DefaultFileNameSuffix = ".acsm";
    }
}
