using System;

namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// Represents the time position within a stream in a streaming media file.
    ///
    /// The time position has two properties. Position is the system time at the time position.
    /// Offset is the difference from the time position to the requested time.
    /// </summary>
    public interface IPosition
    {
        /// <summary>
        /// Zero when the buffer could land exactly on the requested time.
        /// </summary>
        TimeSpan Offset { get; }
        DateTime Position { get; }
    }
}
