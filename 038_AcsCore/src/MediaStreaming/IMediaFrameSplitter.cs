namespace AcsCore.MediaStreaming
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    ///     Represents a device which is splits a stream of media frame into multiple outputs.
    /// </summary>
    public interface IMediaFrameSplitter : IWriteFilter<MediaFrame>, IDisposable
    {
        /// <summary>
        ///     Gets an output of the splitter
        /// </summary>
        /// <param name="doIncludePreRollFrames">
        ///     Flag controlling whether to include prerolling frames or not.
        /// </param>
        /// <param name="availableFrameTimeout">
        /// Timeout, or <c>null</c> too disable,
        /// specifying how long to wait until returning a <see cref="MediaFrameAvailability.None"/>.
        /// </param>
        /// <param name="isBufferOverflown"> The function used to check if the buffer has overflown. </param>
        /// <returns>The output</returns>
        IMediaFrameSplitterOutput GetSplitterOutput(bool doIncludePreRollFrames, TimeSpan? availableFrameTimeout, MediaFrameSplitter.IsSplitterBufferOverflown isBufferOverflown);
    }
}
