namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A filter that items are pushed into. Start before the first Write, Stop after the last. A chain link like
    /// any other (030's splitter starts its outputs as base filters).
    /// </summary>
    public interface IWriteFilter : IBaseFilter
    {
        void Start();

        void Stop();
    }

    /// <summary>
    /// A filter that items of type <typeparamref name="T"/> are pushed into.
    /// </summary>
    public interface IWriteFilter<in T> : IWriteFilter
    {
        void Write(T mediaItem);
    }
}
