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
        /// The client's name for <see cref="Asf"/>.
        /// </summary>
        ASF = Asf,
        /// <summary>
        /// Mp4 format.
        /// </summary>
        Mp4,
        /// <summary>
        /// The client's name for <see cref="Mp4"/>.
        /// </summary>
        MP4 = Mp4,
        /// <summary>
        /// Matroska format.
        /// </summary>
        Mkv,
        /// <summary>
        /// The client's names for <see cref="Mkv"/>.
        /// </summary>
        MKV = Mkv,
        Matroska = Mkv,
        /// <summary>
        /// The export contract's name (MediaContainerFormatDto.Webm) for the Matroska export.
        /// </summary>
        Webm = Mkv,
        /// <summary>
        /// AVI export of the client's older recording settings.
        /// </summary>
        AVI,
        /// <summary>
        /// PDF export of the client's recording settings.
        /// </summary>
        PDF,
        /// <summary>
        /// The incident report settings' name for <see cref="AVI"/>.
        /// </summary>
        Avi = AVI,
        /// <summary>
        /// Unreal format, offered by the incident report settings only behind a development feature flag.
        /// </summary>
        Unreal,
    }
}
