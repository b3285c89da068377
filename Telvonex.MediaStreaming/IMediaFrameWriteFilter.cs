namespace Telvonex.MediaStreaming
{
    public interface IMediaFrameWriteFilter : IWriteFilter<MediaFrame>
    {
    }
}
