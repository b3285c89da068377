#pragma warning disable 1591

// The coclass interfaces, the LanreRen properties and the event interface of the CalriRix type library:
// the parts of the generated interop file that its callers (038_AcsCore, 037, 065) use and the file lacks.
namespace CalriRix
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [Guid("501BD93B-4BA4-4AE8-9B6E-08B8CD004E3D")]
    [CoClass(typeof(LanreRenClass))]
    public interface LanreRen : ILanreRen
    {
        [DispId(6)]
        ITelvonexAttributeStore AttributeStore { [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(7)]
        int Options { get; set; }

        [DispId(8)]
        bool AddSignature { get; set; }

        [DispId(9)]
        string SignaturePassword { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    public partial class LanreRenClass
    {
        [DispId(6)]
        public virtual extern ITelvonexAttributeStore AttributeStore { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(7)]
        public virtual extern int Options { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(8)]
        public virtual extern bool AddSignature { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(9)]
        public virtual extern string SignaturePassword { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport()]
    [Guid("5A8AB7C4-CFD2-43DE-98CE-487B7E3C0F8F")]
    [CoClass(typeof(TelvonexFileAuthenticatorClass))]
    public interface TelvonexFileAuthenticator : ITelvonexFileAuthenticator, _ITelvonexFileAuthenticatorEvents_Event
    {
    }

    [ComImport()]
    [Guid("AEAA5614-4340-470D-916A-6EEDC1426C67")]
    [CoClass(typeof(TelvonexFileAttributeStoreFactoryClass))]
    public interface TelvonexFileAttributeStoreFactory : ITelvonexFileAttributeStoreFactory
    {
    }

    [ComEventInterface(typeof(_ITelvonexFileAuthenticatorEvents), typeof(_ITelvonexFileAuthenticatorEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _ITelvonexFileAuthenticatorEvents_Event
    {
        event _ITelvonexFileAuthenticatorEvents_OnSignProgressChangedEventHandler OnSignProgressChanged;

        event _ITelvonexFileAuthenticatorEvents_OnSignCompleteEventHandler OnSignComplete;

        event _ITelvonexFileAuthenticatorEvents_OnVerifyProgressChangedEventHandler OnVerifyProgressChanged;

        event _ITelvonexFileAuthenticatorEvents_OnVerifyCompleteEventHandler OnVerifyComplete;
    }

    public partial class TelvonexFileAuthenticatorClass
    {
        public virtual extern event _ITelvonexFileAuthenticatorEvents_OnSignProgressChangedEventHandler OnSignProgressChanged;

        public virtual extern event _ITelvonexFileAuthenticatorEvents_OnSignCompleteEventHandler OnSignComplete;

        public virtual extern event _ITelvonexFileAuthenticatorEvents_OnVerifyProgressChangedEventHandler OnVerifyProgressChanged;

        public virtual extern event _ITelvonexFileAuthenticatorEvents_OnVerifyCompleteEventHandler OnVerifyComplete;
    }

    internal sealed partial class _ITelvonexFileAuthenticatorEvents_EventProvider
    {
        event _ITelvonexFileAuthenticatorEvents_OnSignProgressChangedEventHandler _ITelvonexFileAuthenticatorEvents_Event.OnSignProgressChanged
        {
            add { this.add_OnSignProgressChanged(value); }
            remove { this.remove_OnSignProgressChanged(value); }
        }

        event _ITelvonexFileAuthenticatorEvents_OnSignCompleteEventHandler _ITelvonexFileAuthenticatorEvents_Event.OnSignComplete
        {
            add { this.add_OnSignComplete(value); }
            remove { this.remove_OnSignComplete(value); }
        }

        event _ITelvonexFileAuthenticatorEvents_OnVerifyProgressChangedEventHandler _ITelvonexFileAuthenticatorEvents_Event.OnVerifyProgressChanged
        {
            add { this.add_OnVerifyProgressChanged(value); }
            remove { this.remove_OnVerifyProgressChanged(value); }
        }

        event _ITelvonexFileAuthenticatorEvents_OnVerifyCompleteEventHandler _ITelvonexFileAuthenticatorEvents_Event.OnVerifyComplete
        {
            add { this.add_OnVerifyComplete(value); }
            remove { this.remove_OnVerifyComplete(value); }
        }

        ~_ITelvonexFileAuthenticatorEvents_EventProvider()
        {
            this.Cleanup();
        }

        /// <summary>
        /// Unadvises every sink still registered and releases the connection point.
        /// </summary>
        private void Cleanup()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    return;
                }

                foreach (_ITelvonexFileAuthenticatorEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }

                this.m_aEventSinkHelpers.Clear();
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}

#pragma warning restore 1591
