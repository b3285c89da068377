/*
 * Declares opaque value types for native C++ classes, Win32 handles and COM interfaces, so that
 * managed code can hold pointers to them and pass those pointers to native functions. Each struct
 * has a single private field and never exposes data, and the byte size the runtime reserves comes
 * from the Size in StructLayout, not from the field. In the other file, types such as HWND__,
 * HBITMAP__ and DirectShowGraphManager appear only as pointer targets, and the memory behind those
 * pointers is allocated, read and freed in native code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// UnsafeValueType marks the struct as holding a buffer that can overflow, so the runtime can guard
/// stack copies of it, and only the long-field blocks from here to NativeBlock47 carry it.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 118), UnsafeValueType]
internal struct NativeBlock118
{
	/// <summary>
	/// The long fills 8 of the 118 bytes Size asks for, so the other 110 bytes are padding that
	/// only code reaching the struct through a pointer can read or write.
	/// </summary>
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 58), UnsafeValueType]
internal struct NativeBlock58
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 31), UnsafeValueType]
internal struct NativeBlock31
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 33), UnsafeValueType]
internal struct NativeBlock33
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 35), UnsafeValueType]
internal struct NativeBlock35
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 36), UnsafeValueType]
internal struct NativeBlock36A
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 37), UnsafeValueType]
internal struct NativeBlock37
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 38), UnsafeValueType]
internal struct NativeBlock38
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 39), UnsafeValueType]
internal struct NativeBlock39
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 40), UnsafeValueType]
internal struct NativeBlock40
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 41), UnsafeValueType]
internal struct NativeBlock41
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 42), UnsafeValueType]
internal struct NativeBlock42
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 43), UnsafeValueType]
internal struct NativeBlock43
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 44), UnsafeValueType]
internal struct NativeBlock44
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 47), UnsafeValueType]
internal struct NativeBlock47
{
	private long data;
}
/// <summary>
/// This block and the int-field blocks after it have no UnsafeValueType, and each int covers only
/// its first 4 bytes, for example 4 of the 12 here.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeBlock12A
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct NativeBlock20
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct NativeBlock28
{
	private int data;
}
/// <summary>
/// This type is laid out like NativeBlock36A at 36 bytes, but it has an int field and no
/// UnsafeValueType, so the two are not interchangeable for the runtime's buffer checks.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct NativeBlock36B
{
	private int data;
}
/// <summary>
/// This type has the same 12-byte int layout as NativeBlock12A, yet it is a distinct type, so a
/// pointer to one does not convert to the other without a cast.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeBlock12B
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct DecoderParameters
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct DigitalZoomState
{
	/// <summary>
	/// The float covers 4 of the 12 bytes, and the rest stays opaque padding.
	/// </summary>
	private float data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct EHExceptionRecord
{
	/// <summary>
	/// A nested type declaration adds no field, so EHExceptionRecord's 64 bytes come only from its
	/// own long plus padding, and EHParameters sizes itself separately at 32 bytes.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32), CLSCompliant(false)]
	public struct EHParameters
	{
		private long data;
	}
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct FilterGraphEventLogger
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct FilterGraphParameters
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 152)]
internal struct GraphEventsModule
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct GraphStateControl
{
	private long data;
}
/// <summary>
/// For these handle types the 4-byte int exactly fills Size, so there is no padding beyond the
/// field.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HBITMAP__
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HDC__
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HINSTANCE__
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HKEY__
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HRSRC__
{
	private int data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HWND__
{
	private int data;
}
/// <summary>
/// For these interface types the 8-byte long exactly fills Size, so a value of the type is the same
/// width as the long it holds.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ICLRRuntimeHost
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ICatRegister
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IConnectionPoint
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IConnectionPointContainer
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ICorRuntimeHost
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IDispatch
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IErrorInfo
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IGlobalInterfaceTable
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IMalloc
{
	private long data;
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IObjectWithSite
{
	private long data;
}
