namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A filter that exactly <c>length</c> bytes are pulled from at a time.
    /// </summary>
    public interface IDataSpanReadFilter
    {
        void Start();

        DataSpan Read(uint length);
    }
}
