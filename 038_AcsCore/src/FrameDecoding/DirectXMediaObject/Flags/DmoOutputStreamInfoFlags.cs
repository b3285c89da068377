/*
 * Bit flags describing an output stream; Optional is 0x10, the next power of two after
 * Discardable.
 */
using System;

namespace AcsCore.FrameDecoding.DirectXMediaObject.Flags
{
    [Flags]
    public enum DmoOutputStreamInfoFlags
    {
        None = 0,
        WholeSamples = 1,
        SingleSamplePerBuffer = 2,
        FixedSampleSize = 4,
        Discardable = 8,
        Optional = 0x00000010
    }
}
