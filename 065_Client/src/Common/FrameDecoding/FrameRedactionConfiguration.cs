namespace Client.Common.FrameDecoding
{
    using System.Windows;

    using Telvonex.MediaEngine.Redaction.Data;

    /// <summary>
    /// Immutable redaction settings for decoding a frame: the stream's redaction state and the output size.
    /// </summary>
    public class FrameRedactionConfiguration
    {
        public FrameRedactionConfiguration(RedactionState redactionState, Size destinationSize)
        {
            RedactionState = redactionState;
            DestinationSize = destinationSize;
        }

        public RedactionState RedactionState { get; }

        /// <summary>
        /// Output frame size in WPF device-independent units.
        /// </summary>
        public Size DestinationSize { get; }
    }
}
