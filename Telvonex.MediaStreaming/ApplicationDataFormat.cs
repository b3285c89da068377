namespace Telvonex.MediaStreaming
{
    public enum ApplicationDataFormat
    {
        None = 0,
        Metadata = 1,
        Events = 2,
    }
}
