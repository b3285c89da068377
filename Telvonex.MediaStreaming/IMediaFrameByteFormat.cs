namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The byte form a media frame is sent in over a stream connection.
    /// </summary>
    public interface IMediaFrameByteFormat
    {
        byte[] GetBytes(MediaFrame mediaFrame);
    }
}
