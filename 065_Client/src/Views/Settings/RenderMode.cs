namespace Client.Views.Settings
{
    /// <summary>
    /// Provides available modes of operation of the rendering controller
    /// </summary>
    public enum RenderMode
    {
        /// <summary>
        /// Mode of operation where no rendering is performed.
        /// </summary>
        None = 0,

        /// <summary>
        /// Mode of operation used in client renderers up until 6.12 (Milestone 5.8)
        /// </summary>
        TelvonexVideoRenderer = 1,

        /// <summary>
        /// Mode of operation used in client renderers starting with 6.13 (Milestone 5.9)
        /// and utilizes Media Foundation Enhanced Video Renderer (EVR)
        /// </summary>
        EnhancedVideoRenderer = 2
    }
}
