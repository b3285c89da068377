/*
 * Reserves thirty-two bytes of sequential storage for native _com_error, with no public members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 0x20)]
[NativeCppClass]
internal struct _com_error
{
    private long m_data;
}
