namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Selects the video renderer to use.
    /// </summary>
    public enum RenderMode
    {
        None,
        TelvonexVideoRenderer,
        EnhancedVideoRenderer
    }
}
