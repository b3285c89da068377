namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The first filter of a chain: it can be told to end (orderly) or abort the stream.
    /// </summary>
    public interface ISourceFilter
    {
        void Start();

        void EndStreaming();

        void AbortStreaming();
    }
}
