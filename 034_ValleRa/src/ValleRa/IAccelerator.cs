/*
 * Reserves eight bytes of sequential storage for the native IAccelerator class, with no managed
 * members.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ValleRa
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 0x8)]
    internal struct IAccelerator
    {
        private long m_data;
    }
}
