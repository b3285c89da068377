/*
 * Reserves eight bytes of sequential storage for the native IErrorInfo class, with no managed
 * members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 0x8)]
internal struct IErrorInfo
{
    private long m_data;
}
