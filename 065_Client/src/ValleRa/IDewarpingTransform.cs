/*
 * Managed COM interop declaration of a dewarping transform. Dispatch-numbered properties cover
 * lens profile, tilt orientation, output size, pan, tilt, field of view, effect level and view
 * type, and one method passes custom transform data as bytes. Every accessor and the method are
 * marked InternalCall, so no managed body exists and each call goes to the COM object.
 */
namespace ValleRa
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport makes instances COM objects, and member order defines the interface slots, so
    /// members must not be reordered. TypeIdentifier with this Guid lets the runtime treat this
    /// type as equivalent to other declarations with the same Guid.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("C15B411B-AC23-46B7-B319-093CB3E158A9")]
    public interface IDewarpingTransform
    {
        /// <summary>
        /// Marshalled as a SAFEARRAY of VT_R8, which maps to a one-dimensional double[].
        /// </summary>
        [DispId(1)]
        double[] LensProfile
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
            [DispId(1)]
            get;
            // [In] marshals the array into the call only, so changes the COM side makes are not
            // copied back to the caller's array.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In]
            [param: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
            set;
        }

        /// <summary>
        /// Integer property, separate from the Tilt double at DispId 7.
        /// </summary>
        [DispId(2)]
        int TiltOrientation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [param: In]
            set;
        }

        /// <summary>
        /// Width and height are independent properties, so changing output size takes two separate
        /// calls.
        /// </summary>
        [DispId(3)]
        int OutputWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [param: In]
            set;
        }

        [DispId(4)]
        int OutputHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [param: In]
            set;
        }

        /// <summary>
        /// Pan, Tilt and FieldOfView are plain doubles, and each get or set is its own dispatch
        /// call.
        /// </summary>
        [DispId(6)]
        double Pan
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [param: In]
            set;
        }

        [DispId(7)]
        double Tilt
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [param: In]
            set;
        }

        [DispId(8)]
        double FieldOfView
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(8)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(8)]
            [param: In]
            set;
        }

        /// <summary>
        /// DispIds are not consecutive (5, 9 and 11 are absent here), so keep each id as declared
        /// rather than renumbering.
        /// </summary>
        [DispId(10)]
        double EffectLevel
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(10)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(10)]
            [param: In]
            set;
        }

        [DispId(12)]
        int ViewType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(12)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(12)]
            [param: In]
            set;
        }

        /// <summary>
        /// Uses DispId 109, set apart from the property ids. newVal goes in as a SAFEARRAY of
        /// VT_UI1, a byte[], and reserved is an int passed by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(109)]
        void SetCustomTransformData(
            [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] newVal,
            int reserved);
    }
}
