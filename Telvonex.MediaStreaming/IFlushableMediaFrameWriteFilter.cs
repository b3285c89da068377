namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A media frame sink that buffers: Flush writes out what it holds.
    /// </summary>
    public interface IFlushableMediaFrameWriteFilter : IWriteFilter<MediaFrame>
    {
        void Flush();
    }
}
