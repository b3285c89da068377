/*
 * Gives native _bstr_t an eight-byte layout, with a nested Data_t layout fixed at twenty-four
 * bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 0x8)][NativeCppClass]
internal struct _bstr_t {
	private long m_data;

	[StructLayout(LayoutKind.Sequential, Size = 0x18)][NativeCppClass]
	internal struct Data_t {
		private long m_data;
	}
}
