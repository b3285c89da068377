/*
 * Declares three opaque 8-byte structs for native interop, each holding only one private 64-bit
 * field in sequential layout.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Size = 8 fixes each struct at exactly the width of its single long field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IDXGIDevice
{
    private long _vtable;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ID3D11Device
{
    private long _vtable;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ID3D11DeviceContext
{
    private long _vtable;
}
