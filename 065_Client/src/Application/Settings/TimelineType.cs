namespace Client.Application.Settings
{
    /// <summary>
    ///     Represents the possible types of the Timeline view.
    /// </summary>
    public enum TimelineType
    {
        /// <summary>
        ///     <para>
        ///         A timeline that shows <i>events</i> that have occurred at the time location which it is currently pointing
        ///         to.
        ///     </para>
        /// </summary>
        Event,

        /// <summary>
        ///     <para>
        ///         A timeline that shows <i>recordings</i> where there is video data available where the Timeline is pointing.
        ///     </para>
        /// </summary>
        Recording,

        /// <summary>
        ///     Experimental view.
        /// </summary>
        Experimental
    }
}
