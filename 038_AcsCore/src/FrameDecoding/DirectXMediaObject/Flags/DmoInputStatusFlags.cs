using System;

namespace AcsCore.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    ///     Input stream status flags.
    /// </summary>
    [Flags]
    public enum DmoInputStatusFlags
    {
        /// <summary>
        /// ProcessInput rejects input on a stream unless GetInputStatus reports AcceptData, so
        /// check this flag before each call.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Means that the indicated stream can receive additional input.
        ///     If this flag is not set, ProcessInput will return an error if you call it on the stream.
        /// </summary>
        AcceptData = 1
    }
}
