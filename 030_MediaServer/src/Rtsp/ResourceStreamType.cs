namespace MediaServer.Rtsp
{
    public enum ResourceStreamType
    {
        Video,
        Audio,
    }
}
