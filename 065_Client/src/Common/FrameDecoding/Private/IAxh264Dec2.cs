/*
 * Declares a COM interface that is bound by its GUID and called through an IUnknown-based vtable.
 * The settings are grouped as deinterlace flags, deblock and quality settings, and each group has
 * a getter, a setter and a Props setter. Every method returns its HRESULT as an Int32 instead of
 * throwing, so the caller has to check the result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace Client.Common.FrameDecoding.Private
{
    /// <summary>
    /// With InterfaceIsIUnknown, the slots follow the three IUnknown methods in the order they are
    /// declared here, so adding, removing or reordering a method would make calls land on the wrong
    /// native entry.
    /// </summary>
    [ComImport]
    [SuppressMessage("Microsoft.Security", "CA2118:ReviewSuppressUnmanagedCodeSecurityUsage",
        Justification = "COM interface")]
    [SuppressUnmanagedCodeSecurity]
    [Guid("ad61a4b9-b878-47c8-a2fa-ff18786dc520")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Obfuscation(Exclude = true)]
    internal interface IAxh264Dec2
    {
        /// <summary>
        /// PreserveSig keeps the raw HRESULT; under COM convention a negative value is a failure,
        /// and then the out value should not be used.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#",
            Justification = "COM interface")]
        [SuppressMessage("Telvonex.StyleCop.CodeRules", "AX1008:DeprecatedWordsShouldNotBeUsed",
            Justification = "COM interface.")]
        [PreserveSig]
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags",
            Justification = "COM interface")]
        Int32 GetDeinterlaceFlags(out Int32 value);

        [SuppressMessage("Telvonex.StyleCop.CodeRules", "AX1008:DeprecatedWordsShouldNotBeUsed",
            Justification = "COM interface.")]
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags",
            Justification = "COM interface")]
        [PreserveSig]
        Int32 SetDeinterlaceFlags(Int32 value);

        [SuppressMessage("Telvonex.StyleCop.CodeRules", "AX1008:DeprecatedWordsShouldNotBeUsed",
            Justification = "COM interface.")]
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags",
            Justification = "COM interface")]
        [PreserveSig]
        Int32 SetDeinterlaceFlagsProps(Int32 value);

        /// <summary>
        /// Same Get, Set and Props layout as the deinterlace group, so the slot order follows the
        /// same pattern.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#",
            Justification = "COM interface")]
        [PreserveSig]
        Int32 GetDeblock(out Int32 value);

        [PreserveSig]
        Int32 SetDeblock(Int32 value);

        [PreserveSig]
        Int32 SetDeblockProps(Int32 value);

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#",
            Justification = "COM interface")]
        [PreserveSig]
        Int32 GetQualitySettings(out Int32 setting);

        [PreserveSig]
        Int32 SetQualitySettings(Int32 setting);

        [PreserveSig]
        Int32 SetQualitySettingsProps(Int32 setting);
    }
}
