/*
 * Declares a private COM interface for reading and changing a decoder's deinterlace, deblock and
 * quality settings as int values.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace AcsCore.FrameDecoding.Private
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the runtime's unmanaged-code permission demand on calls,
    /// and member order fixes the vtable slots.
    /// </summary>
    [ComImport, Guid("ad61a4b9-b878-47c8-a2fa-ff18786dc520"), SuppressUnmanagedCodeSecurity,
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Obfuscation(Exclude = true)]
    internal interface IAxMpegDecoder2
    {
        /// <summary>
        /// Each setting has one getter and two setters, and all of them return HRESULT codes as
        /// int.
        /// </summary>
        [PreserveSig]
        int GetDeinterlaceFlags(out int value);

        [PreserveSig]
        int SetDeinterlaceFlags(int value);

        [PreserveSig]
        int SetDeinterlaceFlagsProps(int value);

        [PreserveSig]
        int GetDeblock(out int value);

        [PreserveSig]
        int SetDeblock(int value);

        [PreserveSig]
        int SetDeblockProps(int value);

        [PreserveSig]
        int GetQualitySettings(out int setting);

        [PreserveSig]
        int SetQualitySettings(int setting);

        [PreserveSig]
        int SetQualitySettingsProps(int setting);
    }
}
