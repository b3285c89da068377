namespace AcsCore.MediaStreaming
{
    using System.Collections.Generic;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Used for outputting of prerolled frames.
    /// </summary>
    public interface IPreRollBuffer
    {
        /// <summary>
        /// Add a frame to to the buffer.
        /// </summary>
        /// <param name="frame"> The frame.</param>
        void AddFrame(MediaFrame frame);

        /// <summary>
        /// Get and clear the buffered preroll frames.
        /// </summary>
        /// <returns> The buffered frames.</returns>
        IReadOnlyList<MediaFrame> GetPreRollFrames();
    }
}
