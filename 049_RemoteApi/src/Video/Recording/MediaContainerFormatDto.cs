namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The file format an exported video is written in.
    /// </summary>
    public enum MediaContainerFormatDto
    {
        Mp4,
        Webm,
        Avi
    }
}
