using System;

namespace AcsCore.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    ///     Flags to indicate InputData buffer
    /// </summary>
    [Flags]
    public enum DmoInputDataBufferFlags
    {
        /// <summary>
        /// Values are bit flags and may be combined, such as 3 for a sync point with a valid
        /// timestamp.
        /// </summary>
        None = 0,
        SyncPoint = 1,
        Time = 2,
        TimeLength = 4
    }
}
