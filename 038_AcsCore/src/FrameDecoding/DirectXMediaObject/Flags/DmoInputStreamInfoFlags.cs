/*
 * Bit flags describing an input stream's buffer requirements; values combine with bitwise OR.
 */
using System;

namespace AcsCore.FrameDecoding.DirectXMediaObject.Flags
{
    [Flags]
    public enum DmoInputStreamInfoFlags
    {
        None = 0,
        WholeSamples = 1,
        SingleSamplePerBuffer = 2,
        FixedSampleSize = 4,
        HoldsBuffers = 8
    }
}
