/*
 * Bit flags for each output buffer; InComplete uses a high bit, well apart from the low timing
 * bits.
 */
using System;

namespace AcsCore.FrameDecoding.DirectXMediaObject.Flags
{
    [Flags]
    public enum DmoOutputDataBufferFlags
    {
        None = 0,
        SyncPoint = 0x00000001,
        Time = 0x00000002,
        TimeLength = 0x00000004,
        InComplete = 0x01000000
    }
}
