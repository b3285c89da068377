/*
 * Reserves eight bytes of sequential storage for the native IRectangle class, with no managed
 * members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ValleRa
{
    [StructLayout(LayoutKind.Sequential, Size = 0x8)]
    [NativeCppClass]
    internal struct IRectangle
    {
        private long m_data;
    }
}
