namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// The ONVIF OSD types.
    /// </summary>
    public enum OsdTypeDto
    {
        Text,
        Image,
        Extended
    }
}
