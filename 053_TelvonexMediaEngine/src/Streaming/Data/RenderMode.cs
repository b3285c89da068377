namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Selects the video renderer to use.
    /// </summary>
    public enum RenderMode
    {
        None,
        TelvonexVideoRenderer,
        EnhancedVideoRenderer,

        // The stream service's names: the client setting TelvonexVideoRenderer opens the stream on Vmr9.
        Evr = EnhancedVideoRenderer,
        Vmr9 = TelvonexVideoRenderer
    }
}
