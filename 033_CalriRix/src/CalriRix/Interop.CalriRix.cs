/*
 * Declares COM interop types for three creatable native classes and the enums their calls and
 * events use. The authenticator class starts per-file operations with void methods and reports
 * their progress and results through an event interface. The recorder class takes a file name and
 * media type, then stream samples, then an end call. The factory class returns an attribute store
 * that reads and writes named values as VARIANTs. Authenticator events go from the native
 * connection point into one sink helper per subscribed handler. The event provider advises these
 * sinks on the first subscription and releases the connection point when the last sink is removed.
 */
#pragma warning disable 1591

namespace CalriRix
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The interface is dual, so it can be called through its vtable or late-bound through
    /// IDispatch by these DispIds. Attribute values cross as VARIANTs, so a caller must cast what
    /// Get returns to the type the store holds. The value passed to Set must be a type the
    /// marshaller can convert to a VARIANT.
    /// </summary>
    [ComImport()]
    [Guid("1F8EDE17-8782-45F3-9F29-EA2C7349B5DF")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITelvonexAttributeStore
    {
        /// <summary>
        /// The attribute name goes in as a BSTR, and the VARIANT that comes back is converted to a
        /// managed object of whatever type it carries.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Get([In, MarshalAs(UnmanagedType.BStr)] string AttributeName);

        [DispId(2)]
        void Set([In, MarshalAs(UnmanagedType.BStr)] string AttributeName, [In, MarshalAs(UnmanagedType.Struct)] object AttributeValue);
    }
    
    /// <summary>
    /// No class in this file implements ITelvonexAttributeStore directly; an instance comes back
    /// from Create, tied to the file name passed in.
    /// </summary>
    [ComImport()]
    [Guid("AEAA5614-4340-470D-916A-6EEDC1426C67")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITelvonexFileAttributeStoreFactory
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITelvonexAttributeStore Create([In, MarshalAs(UnmanagedType.BStr)] string FileName);
    }
    
    [ComImport()]
    [Guid("1189CEA2-0DD9-4754-8ECC-6094549AB4E9")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("CalriRix._ITelvonexFileAuthenticatorEvents\0\0")]
    public partial class TelvonexFileAuthenticatorClass : ITelvonexFileAuthenticator, TelvonexFileAuthenticator, _ITelvonexFileAuthenticatorEvents_Event
    {
        /// <summary>
        /// These calls go straight to the COM object. Each DispId here must equal the DispId of the
        /// same member on ITelvonexFileAuthenticator, or late-bound callers reach a different method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void GetFileInfo([In, MarshalAs(UnmanagedType.BStr)] string FileName, out ulong FileSize, out bool Signature);

        /// <summary>
        /// The method is void. Its outcome comes back as OnSignProgressChanged and OnSignComplete
        /// events, each tagged with the file name, so a handler can match an event to the file it
        /// passed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void SignAsync([In, MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// The verify counterpart of SignAsync; its outcome comes back as OnVerifyProgressChanged
        /// and OnVerifyComplete events.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void VerifyAsync([In, MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// Takes no file name. The completion events carry a Cancelled flag that tells a handler
        /// whether its operation ended through this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void CancelAsync();
    }
    
    [ComImport()]
    [Guid("FFBCF410-CF16-4391-AB6C-B5613061EDA8")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class LanreRenClass : ILanreRen, LanreRen
    {
        /// <summary>
        /// DispIds must stay identical to those declared on ILanreRen.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void BeginRecord([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, MarshalAs(UnmanagedType.Struct)] object MediaType);

        /// <summary>
        /// StreamType, SampleTime and Flags are unsigned integers, so AFW_STREAM_TYPE and
        /// AFW_WRITE_STREAM_SAMPLE_FLAGS members must be cast to ushort and uint before they are
        /// passed. The sample goes as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void WriteStreamSample([In] ushort StreamType, [In] ulong SampleTime, [In] uint Flags, [In, MarshalAs(UnmanagedType.Struct)] object Sample);

        /// <summary>
        /// Takes no arguments and returns nothing, so any failure can only come back as an HRESULT,
        /// which the runtime raises as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void EndRecording();

        /// <summary>
        /// Has the same DispId layout as ILanreRen. Every parameter here is signed, unlike
        /// WriteStreamSample, and the sample time is passed as two int parameters instead of one
        /// ulong.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void WriteStreamSample32([In] short StreamType, [In] int SampleTimeLow, [In] int SampleTimeHigh, [In] int Flags, [In, MarshalAs(UnmanagedType.Struct)] object Sample);

        /// <summary>
        /// Takes no arguments and returns its answer as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern bool CheckRecordingCapability();
    }
    
    /// <summary>
    /// Unlike the other two classes, this class is not partial; its single member must keep DispId
    /// 1 to match ITelvonexFileAttributeStoreFactory.
    /// </summary>
    [ComImport()]
    [Guid("04DF2822-A122-4AFE-B36F-08326FCCE372")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelvonexFileAttributeStoreFactoryClass : ITelvonexFileAttributeStoreFactory, TelvonexFileAttributeStoreFactory
    {

        /// <summary>
        /// The file name is marshalled as a BSTR, and the result comes back as an interface pointer
        /// wrapped in a runtime callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ITelvonexAttributeStore Create([In, MarshalAs(UnmanagedType.BStr)] string FileName);
    }
    
    /// <summary>
    /// AFA_ERROR
    /// </summary>
    public enum AFA_ERROR
    {
        
        /// <summary>
        /// Each member is a negative int, so read as an HRESULT its severity bit is set and it
        /// reports failure. OnSignComplete and OnVerifyComplete hand one of these to handlers as
        /// ErrorCode.
        /// </summary>
        AFA_E_FILE_NOT_FOUND = -2147024894,
        
        AFA_E_UNEXPECTED = -2147418113,
        
        AFA_E_ACCESS_DENIED = -2147024891,
        
        AFA_E_UNSUPPORTED_FILE_FORMAT = -2147219711,
        
        AFA_E_SIGNATURE_NOT_FOUND = -2147219710,
        
        AFA_E_UNSUPPORTED_SIGNATURE_VERSION = -2147219709,
        
        AFA_E_SIGNATURE_MISMATCH = -2147219708,
        
        /// <summary>
        /// Has the same numeric value as AFW_E_INVALID_FILENAME, so the raw code alone does not
        /// tell which enum it belongs to.
        /// </summary>
        AFA_E_INVALID_FILENAME = -2147220216,
        
        AFA_E_OPERATION_IN_PROGRESS = -2147219707,
    }
    
    /// <summary>
    /// AFW_ERROR
    /// </summary>
    public enum AFW_ERROR
    {
        
        /// <summary>
        /// To test a failing call against these members, cast its HRESULT, for example
        /// COMException.ErrorCode, to AFW_ERROR. All members are negative, so each one is a failure
        /// code.
        /// </summary>
        AFW_E_INVALID_SAFEARRAY = -2147220983,
        
        AFW_E_WMF_MISSING = -2147220223,
        
        AFW_E_WRITER_FAILED = -2147220222,
        
        AFW_E_MEDIATYPE_VIDEO = -2147220221,
        
        AFW_E_MEDIATYPE_AUDIO = -2147220220,
        
        AFW_E_WMF_UNEXPECTED = -2147220219,
        
        AFW_E_ACCESS_DENIED = -2147220218,
        
        AFW_E_OLD_VERSION = -2147220217,
        
        /// <summary>
        /// Shares its value with AFA_E_INVALID_FILENAME.
        /// </summary>
        AFW_E_INVALID_FILENAME = -2147220216,
        
        AFW_E_MEDIA_FOUNDATION_MISSING = -2147220215,
        
        AFW_E_UNSUPPORTED_MEDIA_CODEC = -2147220208,
        
        AFW_E_UNSUPPORTED_FILE_FORMAT = -2147220207,
        
        AFW_E_ATTRIBUTES_FINALIZED = -2147220206,
    }
    
    /// <summary>
    /// AFW_OPTIONS
    /// </summary>
    public enum AFW_OPTIONS
    {
        
        /// <summary>
        /// The values 1 and 2 occupy separate bits, so OR-ing them gives 3, which has no named
        /// member.
        /// </summary>
        AFW_OPTIONS_NONE = 0,
        
        AFW_OPTIONS_RESTRICT_MEMORY_USAGE = 1,
        
        AFW_OPTIONS_NO_WRITE_BUFFER = 2,
    }
    
    /// <summary>
    /// AFW_FORMAT
    /// </summary>
    public enum AFW_FORMAT
    {
        
        /// <summary>
        /// Numbering starts at 1, so default(AFW_FORMAT), which is 0, matches no member.
        /// </summary>
        AFW_FORMAT_ASF = 1,
        
        AFW_FORMAT_MP4 = 2,
    }
    
    /// <summary>
    /// AFW_STREAM_TYPE
    /// </summary>
    public enum AFW_STREAM_TYPE
    {
        
        /// <summary>
        /// Numbering starts at 1, so 0 is not a named stream type. Cast a member to ushort for
        /// WriteStreamSample and to short for WriteStreamSample32.
        /// </summary>
        AFW_ST_VIDEO = 1,
        
        AFW_ST_AUDIO = 2,
    }
    
    /// <summary>
    /// AFW_WRITE_STREAM_SAMPLE_FLAGS
    /// </summary>
    public enum AFW_WRITE_STREAM_SAMPLE_FLAGS
    {
        
        /// <summary>
        /// CLEANPOINT and DISCONTINUITY are separate bits; combined they give 3. Pass them as uint
        /// to WriteStreamSample and as int to WriteStreamSample32.
        /// </summary>
        AFW_WSSF_NONE = 0,
        
        AFW_WSSF_CLEANPOINT = 1,
        
        AFW_WSSF_DISCONTINUITY = 2,
    }
    
    /// <summary>
    /// TelvonexFileAuthenticatorClass repeats these members with the same DispIds, and DispIds here
    /// start at 2.
    /// </summary>
    [ComImport()]
    [Guid("5A8AB7C4-CFD2-43DE-98CE-487B7E3C0F8F")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITelvonexFileAuthenticator
    {

        /// <summary>
        /// Returns both results through out parameters instead of a return value, so the call is
        /// void at the managed level.
        /// </summary>
        [DispId(2)]
        void GetFileInfo([In, MarshalAs(UnmanagedType.BStr)] string FileName, out ulong FileSize, out bool Signature);

        /// <summary>
        /// Takes only a file name; progress and completion for it come back as events.
        /// </summary>
        [DispId(3)]
        void SignAsync([In, MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// Takes only a file name; its progress and completion events are separate from the sign
        /// events.
        /// </summary>
        [DispId(4)]
        void VerifyAsync([In, MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// Takes no arguments; the cancelled state shows up in the completion events.
        /// </summary>
        [DispId(5)]
        void CancelAsync();
    }
    
    /// <summary>
    /// Dual interface that LanreRenClass implements with matching DispIds 1 through 5.
    /// </summary>
    [ComImport()]
    [Guid("501BD93B-4BA4-4AE8-9B6E-08B8CD004E3D")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ILanreRen
    {

        /// <summary>
        /// The media type is passed as a VARIANT, so its content is whatever the caller's object
        /// marshals to.
        /// </summary>
        [DispId(1)]
        void BeginRecord([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, MarshalAs(UnmanagedType.Struct)] object MediaType);

        /// <summary>
        /// Sample time is a full 64-bit unsigned value here.
        /// </summary>
        [DispId(2)]
        void WriteStreamSample([In] ushort StreamType, [In] ulong SampleTime, [In] uint Flags, [In, MarshalAs(UnmanagedType.Struct)] object Sample);

        /// <summary>
        /// Takes no arguments.
        /// </summary>
        [DispId(3)]
        void EndRecording();

        /// <summary>
        /// Same DispId layout as the class; all parameters are signed.
        /// </summary>
        [DispId(4)]
        void WriteStreamSample32([In] short StreamType, [In] int SampleTimeLow, [In] int SampleTimeHigh, [In] int Flags, [In, MarshalAs(UnmanagedType.Struct)] object Sample);

        /// <summary>
        /// The bool result is marshalled back from the native method.
        /// </summary>
        [DispId(5)]
        bool CheckRecordingCapability();
    }
    
    /// <summary>
    /// This is a dispatch-only interface, so the native source calls sinks through
    /// IDispatch::Invoke. The DispIds 1 to 4 are what route each event to the matching sink method.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    [Guid("7470718F-6492-4A56-8A21-40797E42DCA3")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ITelvonexFileAuthenticatorEvents
    {
        /// <summary>
        /// Both values are passed unchanged to the handler, together with the file name the
        /// operation was started for.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnSignProgressChanged(int ProgressPercentage, ulong BytesProcessed, [MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// ErrorCode arrives already typed as AFA_ERROR; a value that no member names still passes
        /// through as its raw int.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnSignComplete(bool Cancelled, AFA_ERROR ErrorCode, [MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// Same shape as OnSignProgressChanged but fired for verify operations.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        void OnVerifyProgressChanged(int ProgressPercentage, ulong BytesProcessed, [MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// Same shape as OnSignComplete but fired for verify operations.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        void OnVerifyComplete(bool Cancelled, AFA_ERROR ErrorCode, [MarshalAs(UnmanagedType.BStr)] string FileName);
    }
    
    /// <summary>
    /// These delegate types are hidden from COM. They are the handler types that the event provider
    /// stores in the sink helper fields.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ITelvonexFileAuthenticatorEvents_OnSignProgressChangedEventHandler(int ProgressPercentage, ulong BytesProcessed, [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    [ComVisible(false)]
    public delegate void _ITelvonexFileAuthenticatorEvents_OnSignCompleteEventHandler(bool Cancelled, AFA_ERROR ErrorCode, [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    [ComVisible(false)]
    public delegate void _ITelvonexFileAuthenticatorEvents_OnVerifyProgressChangedEventHandler(int ProgressPercentage, ulong BytesProcessed, [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    [ComVisible(false)]
    public delegate void _ITelvonexFileAuthenticatorEvents_OnVerifyCompleteEventHandler(bool Cancelled, AFA_ERROR ErrorCode, [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    /// <summary>
    /// One instance is created per subscribed handler, and exactly one of its four delegate fields
    /// is set. Each sink is advised on the connection point on its own, so the source calls every
    /// sink for every event. The null checks make the three events that are not this sink's own do
    /// nothing.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ITelvonexFileAuthenticatorEvents_SinkHelper : _ITelvonexFileAuthenticatorEvents
    {
        public _ITelvonexFileAuthenticatorEvents_OnSignProgressChangedEventHandler m_OnSignProgressChangedDelegate;

        public _ITelvonexFileAuthenticatorEvents_OnSignCompleteEventHandler m_OnSignCompleteDelegate;

        public _ITelvonexFileAuthenticatorEvents_OnVerifyProgressChangedEventHandler m_OnVerifyProgressChangedDelegate;

        public _ITelvonexFileAuthenticatorEvents_OnVerifyCompleteEventHandler m_OnVerifyCompleteDelegate;

        /// <summary>
        /// Holds the cookie returned by Advise; remove_ methods pass it to Unadvise to detach
        /// exactly this sink.
        /// </summary>
        public int m_dwCookie;

        public void OnSignProgressChanged(int progressPercentage, ulong bytesProcessed, string fileName)
        {
            // Null for every event other than the one this sink was created for, so those calls
            // fall through without effect.
            if ((this.m_OnSignProgressChangedDelegate != null))
            {
                this.m_OnSignProgressChangedDelegate(progressPercentage, bytesProcessed, fileName);
                return;
            }
        }

        public void OnSignComplete(bool cancelled, AFA_ERROR errorCode, string fileName)
        {
            if ((this.m_OnSignCompleteDelegate != null))
            {
                this.m_OnSignCompleteDelegate(cancelled, errorCode, fileName);
                return;
            }
        }

        public void OnVerifyProgressChanged(int progressPercentage, ulong bytesProcessed, string fileName)
        {
            if ((this.m_OnVerifyProgressChangedDelegate != null))
            {
                this.m_OnVerifyProgressChangedDelegate(progressPercentage, bytesProcessed, fileName);
                return;
            }
        }

        public void OnVerifyComplete(bool cancelled, AFA_ERROR errorCode, string fileName)
        {
            if ((this.m_OnVerifyCompleteDelegate != null))
            {
                this.m_OnVerifyCompleteDelegate(cancelled, errorCode, fileName);
                return;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly creates sinks. The cookie 0 is a placeholder
        /// that an add_ method overwrites right after Advise.
        /// </summary>
        internal _ITelvonexFileAuthenticatorEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnSignProgressChangedDelegate = null;
            this.m_OnSignCompleteDelegate = null;
            this.m_OnVerifyProgressChangedDelegate = null;
            this.m_OnVerifyCompleteDelegate = null;
        }
    }
    
    internal sealed partial class _ITelvonexFileAuthenticatorEvents_EventProvider : System.IDisposable, _ITelvonexFileAuthenticatorEvents_Event
    {
        /// <summary>
        /// A weak reference, so the provider does not keep the COM object alive; Init reads its
        /// Target and needs the object to still exist.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;

        /// <summary>
        /// Shared by all four events, so its Count includes sinks for every event kind, not just
        /// the one being removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null until the first add_ call; add_ and remove_ set it and clear it together with the
        /// sink list.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only inside the lock of an add_ method, when m_ConnectionPoint is null, so it looks
        /// up the connection point once per active period.
        /// </summary>
        private void Init()
        {
            System.Guid guid;
            // Receives the connection point found for the interface ID below; the container must
            // still be reachable through the weak reference at this point.
            System.Runtime.InteropServices.ComTypes.IConnectionPoint t = null;
            // This byte array is the interface ID handed to FindConnectionPoint. Every sink
            // advised on the resulting connection point is a
            // _ITelvonexFileAuthenticatorEvents_SinkHelper, so the point it names must accept that
            // sink.
            guid = new System.Guid(new byte[] { 143, 113, 112, 116, 146, 100, 86, 74, 138, 33, 64, 121, 126, 66, 220, 163 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref guid, out t);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(t));
            // The list is created only here, so add_ and remove_ keep it and the connection point
            // set or cleared together.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
            return;
        }

        /// <summary>
        /// Each call advises a new sink, so adding the same handler twice gives two sinks and two
        /// callbacks per event, and each needs its own remove.
        /// </summary>
        public void add_OnSignProgressChanged(_ITelvonexFileAuthenticatorEvents_OnSignProgressChangedEventHandler handler)
        {
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            int cookie;
            // Locks on the provider itself, so adds and removes for all four events run one at a
            // time and Init cannot run twice.
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                sinkHelper = new _ITelvonexFileAuthenticatorEvents_SinkHelper();
                cookie = 0;
                // If Advise throws, the sink is never added to the list, and the list is left as
                // it was.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is stored before the sink joins the list, so a later remove always
                // has a valid cookie to Unadvise.
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnSignProgressChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }

        /// <summary>
        /// Scans for the first sink whose sign-progress delegate Equals the handler. Equals
        /// compares target and method, so a fresh delegate built from the same method matches. If
        /// nothing matches, or the list is null, the call does nothing.
        /// </summary>
        public void remove_OnSignProgressChanged(_ITelvonexFileAuthenticatorEvents_OnSignProgressChangedEventHandler handler)
        {
            int i;
            int n;
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count is taken before RemoveAt, which is harmless because the method
                    // returns straight after removing a sink.
                    n = this.m_aEventSinkHelpers.Count;
                    i = 0;
                    for (
                    ; (i < n); 
                    i = (i + 1))
                    {
                        sinkHelper = ((_ITelvonexFileAuthenticatorEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((sinkHelper.m_OnSignProgressChangedDelegate != null) 
                                    && sinkHelper.m_OnSignProgressChangedDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // n counts sinks before this removal, so 1 means the list is now
                            // empty. Example: add A and B, then remove A with n equal to 2, and
                            // the point stays. Removing B sees n equal to 1, releases the point
                            // and clears both fields, so the next add calls Init again.
                            if ((n == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Same steps as add_OnSignProgressChanged, but the handler goes into
        /// m_OnSignCompleteDelegate.
        /// </summary>
        public void add_OnSignComplete(_ITelvonexFileAuthenticatorEvents_OnSignCompleteEventHandler handler)
        {
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            int cookie;
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                sinkHelper = new _ITelvonexFileAuthenticatorEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnSignCompleteDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }

        /// <summary>
        /// Matches only on m_OnSignCompleteDelegate, so a sink created for another event with the
        /// same delegate object is skipped.
        /// </summary>
        public void remove_OnSignComplete(_ITelvonexFileAuthenticatorEvents_OnSignCompleteEventHandler handler)
        {
            int i;
            int n;
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    n = this.m_aEventSinkHelpers.Count;
                    i = 0;
                    for (
                    ; (i < n); 
                    i = (i + 1))
                    {
                        sinkHelper = ((_ITelvonexFileAuthenticatorEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((sinkHelper.m_OnSignCompleteDelegate != null) 
                                    && sinkHelper.m_OnSignCompleteDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // The connection point is released only when this was the last sink of
                            // any event kind.
                            if ((n == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Same steps as the other add_ methods, with the handler stored in
        /// m_OnVerifyProgressChangedDelegate.
        /// </summary>
        public void add_OnVerifyProgressChanged(_ITelvonexFileAuthenticatorEvents_OnVerifyProgressChangedEventHandler handler)
        {
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            int cookie;
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                sinkHelper = new _ITelvonexFileAuthenticatorEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnVerifyProgressChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }

        /// <summary>
        /// Searches only the verify-progress delegate field; the first match is removed and
        /// unadvised.
        /// </summary>
        public void remove_OnVerifyProgressChanged(_ITelvonexFileAuthenticatorEvents_OnVerifyProgressChangedEventHandler handler)
        {
            int i;
            int n;
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    n = this.m_aEventSinkHelpers.Count;
                    i = 0;
                    for (
                    ; (i < n); 
                    i = (i + 1))
                    {
                        sinkHelper = ((_ITelvonexFileAuthenticatorEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((sinkHelper.m_OnVerifyProgressChangedDelegate != null) 
                                    && sinkHelper.m_OnVerifyProgressChangedDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((n == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Same steps as the other add_ methods, with the handler stored in
        /// m_OnVerifyCompleteDelegate.
        /// </summary>
        public void add_OnVerifyComplete(_ITelvonexFileAuthenticatorEvents_OnVerifyCompleteEventHandler handler)
        {
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            int cookie;
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                sinkHelper = new _ITelvonexFileAuthenticatorEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnVerifyCompleteDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            return;
        }

        /// <summary>
        /// Searches only the verify-complete delegate field; with no match, nothing changes.
        /// </summary>
        public void remove_OnVerifyComplete(_ITelvonexFileAuthenticatorEvents_OnVerifyCompleteEventHandler handler)
        {
            int i;
            int n;
            _ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper;
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    n = this.m_aEventSinkHelpers.Count;
                    i = 0;
                    for (
                    ; (i < n); 
                    i = (i + 1))
                    {
                        sinkHelper = ((_ITelvonexFileAuthenticatorEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((sinkHelper.m_OnVerifyCompleteDelegate != null) 
                                    && sinkHelper.m_OnVerifyCompleteDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((n == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the container does not implement
        /// IConnectionPointContainer. No connection is made here; that waits for the first add_
        /// call.
        /// </summary>
        public _ITelvonexFileAuthenticatorEvents_EventProvider(object container)
        {
            this.m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container)), false);
            return;
        }

        /// <summary>
        /// Calls Cleanup and then suppresses finalization, so the finalizer does not run again for
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            this.Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 1591
