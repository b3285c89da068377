namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// How a device lets an OSD colour be chosen: from its list (Limited) or any colour within its
    /// colorspace ranges (Free).
    /// </summary>
    public enum OsdColorModeDto
    {
        Limited,
        Free
    }
}
