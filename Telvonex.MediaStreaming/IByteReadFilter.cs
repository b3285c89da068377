namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A filter that bytes are pulled from. A read of 0 bytes means the end of the data.
    /// </summary>
    public interface IByteReadFilter
    {
        void Start();

        int Read(byte[] buffer, int offset, int count);

        byte[] Read();
    }
}
