namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A filter that takes raw bytes, such as microphone samples on their way to an encoder.
    /// </summary>
    public interface IByteWriteFilter : IWriteFilter<byte[]>
    {
    }
}
