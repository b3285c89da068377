using Telvonex.MediaStreaming;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Represents a buffer.
    /// Specifics for adding frames to the buffer are up to implementing classes.
    /// </summary>
    public interface IFrameBuffer
    {
        /// <summary>
        /// Gets the next position that will be used after the next frame has been succesfully added to the buffer.
        /// If no frames are in the buffer this position will usually be set to 0.
        /// </summary>
        uint NextAddPosition { get; }

        /// <summary>
        /// Adds a frame positioned at <see cref="NextAddPosition"/>
        /// </summary>
        /// <param name="frame">The frame to add</param>
        /// <exception cref="System.ArgumentException">The provided frame is not approved by the implementing class</exception>
        void AddFrame(MediaFrame frame);

        /// <summary>
        /// Returns the position of the last video (h.264) frame in the buffer.
        /// </summary>
        /// <returns>The video frame position. Returns null if no video frame was found</returns>
        uint? GetPositionOfLastVideoFrame();

        /// <summary>
        /// Gets the position in the buffer where the last GOP starts.
        /// </summary>
        /// <returns>The position of the start of the last GOP. Returns the position of I-frame if only frames from an incomplete GOP is in the buffer.</returns>
        uint GetStartPositionOfLastGop();

        /// <summary>
        /// Gets the number of frames in the buffer starting from a specified position.
        /// </summary>
        /// <param name="position">The frame position to start calculating from</param>
        /// <returns>The number of frames starting from position</returns>
        uint GetNumberOfFramesFromPosition(uint position);

        /// <summary>
        /// Returns the frame at a specified position.
        /// </summary>
        /// <param name="position">The buffer position to retrieve the frame from</param>
        /// <returns>The frame at the position. Returns null if no frame was found at the position</returns>
        MediaFrame TryGetFrame(uint position);

        /// <summary>
        /// Gets the number of frames that may be removed counting from the <paramref name="nextReadPosition"/>.
        /// </summary>
        /// <param name="nextReadPosition">The position of the next frame to read.</param>
        /// <returns>The number of frames that may be removed</returns>
        uint GetNumberOfFramesToRemove(uint nextReadPosition);

        /// <summary>
        /// Removes a set number of frames from the buffer
        /// </summary>
        /// <param name="numberOfFramesToRemove">The number of frames to remove</param>
        void RemoveFrames(uint numberOfFramesToRemove);
        /// <summary>
        /// Takes the same position argument as GetNumberOfFramesFromPosition and returns a 64-bit
        /// size, so large totals do not overflow.
        /// </summary>
        ulong GetBufferSize(uint position);
    }
}
