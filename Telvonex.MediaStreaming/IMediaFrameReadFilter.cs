namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A filter that media frames are pulled from; an end-of-stream frame closes the stream.
    /// </summary>
    public interface IMediaFrameReadFilter
    {
        void Start();

        MediaFrame Read();
    }
}
