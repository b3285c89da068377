/*
 * Flags for SetInputType and SetOutputType, combined with bitwise OR.
 */
using System;

namespace AcsCore.FrameDecoding.DirectXMediaObject.Flags
{
    [Flags]
    public enum DmoSetTypeFlags
    {
        None = 0,
        TestOnly = 1,
        Clear = 2
    }
}
