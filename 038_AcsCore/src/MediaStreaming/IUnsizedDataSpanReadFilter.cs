namespace AcsCore.MediaStreaming
{
    using Telvonex.MediaStreaming;

    /// <summary>
    ///     Interface for media source blocks putting out unsized data spans.
    /// </summary>
    public interface IUnsizedDataSpanReadFilter : IBaseFilter
    {
        /// <summary>
        /// Reads data of unspecified size if available
        /// </summary>
        DataSpan Read();
    }
}
