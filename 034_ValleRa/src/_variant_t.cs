/*
 * Reserves twenty-four bytes of sequential storage for native _variant_t, with no public members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 0x18)][NativeCppClass]
internal struct _variant_t {
	private long m_data;
}
