namespace ExternalApi.AcsApi.Video.MediaProfiles.Dtos
{
    /// <summary>
    /// The <see cref="AudioFormatDto"/> resembles the Audio codec Enum on onvif server
    /// </summary>
    public enum AudioFormatDto
    {
        /// <summary>
        /// Values start at 1, so 0 is not a valid format.
        /// </summary>
        None = 1,
        G711,
        G726,
        Aac
    }
}
