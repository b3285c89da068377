namespace Telvonex.MediaEngine.Streaming.Private
{
    /// <summary>
    /// Settings carried into setting up a stream for display in a panel; properties are settable
    /// and default to null.
    /// </summary>
    internal class StreamSetupParameters
    {
        /// <summary>
        /// The stream configuration to use when the stream is set up.
        /// </summary>
        public StreamConfiguration StreamConfiguration { get; set; }

        /// <summary>
        /// A <see cref="System.Windows.Media.SolidColorBrush" /> that stores the border colour to apply around a stream panel.
        /// </summary>
        public System.Windows.Media.SolidColorBrush BorderColor { get; set; }
    }
}
