/*
 * Managed wrappers forward calls to native media-engine functions in MediaEngineNative, each
 * through a pointer the wrapper holds. DirectShowInterface passes its graph-manager pointer to
 * playback, volume, zoom and image calls and to status getters that fetch a source-status object
 * on every call. The window classes convert IntPtr handles to HWND__ pointers, and
 * DisplayAdapterInformationProvider allocates a 40-byte native block and builds its provider in
 * place. Each wrapper frees its native object only from Dispose(true) or an explicit cleanup, and
 * after cleanup the pointer is null, so a second cleanup does nothing. ModuleUninitializer runs
 * registered handlers when the AppDomain unloads or the process exits.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using MediaEngine_Intermediate_DisplayAdapterInformation;
using MediaEngine_Intermediate_Utility;
using MediaEngine_Intermediate_WindowHandling;
using MediaEngine_Intermediate_DirectShow;

namespace MediaEngine_Intermediate_DirectShow
{
    /// <summary>
    /// Plain data holder whose fields are all public and unset until a caller assigns them.
    /// </summary>
    public class DirectShowErrorInfo
    {
        public string Message;
        public Exception Exception;
        public int Category;
        public int HResult;
    }
}

/// <summary>
/// The 8 bytes here match the size CleanupGraph passes to delete, so this struct's Size and that
/// call must change together.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct DirectShowGraphManager
{
    long inst;
}

namespace MediaEngine_Intermediate_DirectShow
{
public unsafe class DirectShowInterface : IDisposable
{
    /// <summary>
    /// Every wrapper method passes this pointer to native code unchecked, and after CleanupGraph it
    /// is null.
    /// </summary>
    private DirectShowGraphManager*   m_pGraphManager;
    private GraphEventDelegate        m_internalGraphEventCallback;
    /// <summary>
    /// GraphEventCallback invokes this delegate directly, so it must be assigned before that
    /// callback can fire.
    /// </summary>
    private GraphEventDelegate        m_externalGraphEventCallback;

    /// <summary>
    /// Native cleanup runs before delete because delete frees the 8-byte block that cleanup still
    /// works on, and nulling the field afterwards turns a repeat call into a no-op.
    /// </summary>
    private void CleanupGraph()
    {
        var graphManager = m_pGraphManager;
        if (graphManager != null)
        {
            MediaEngineNative.GraphManager_CleanupGraph(graphManager);
            MediaEngineNative.delete((void*)graphManager, 8uL);
        }

        m_pGraphManager = null;
    }

    /// <summary>
    /// The native HBITMAP is copied into a System.Drawing.Bitmap, a new HBITMAP is taken from that
    /// copy, and WPF builds a BitmapSource from it. Both GDI handles are then deleted, and a null
    /// native bitmap yields a null result.
    /// </summary>
    public System.Windows.Media.Imaging.BitmapSource GetCurrentImage([MarshalAs(UnmanagedType.U1)] bool fromDecoder)
    {
        HBITMAP__* hBitmap;
        if (fromDecoder) hBitmap = MediaEngineNative.GraphManager_GetCurrentImageFromDecoder(m_pGraphManager); else hBitmap = MediaEngineNative.GraphManager_GetCurrentImage(m_pGraphManager);
        
        if (hBitmap == null) return null;

        System.Drawing.Bitmap    bmp    = System.Drawing.Image.FromHbitmap((System.IntPtr)(void*)hBitmap);
        System.IntPtr            hbitmp = bmp.GetHbitmap();
        // An empty Int32Rect makes CreateBitmapSourceFromHBitmap take the whole bitmap rather than
        // a sub-rectangle.
        Int32Rect                empty  = Int32Rect.Empty;
        System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hbitmp, IntPtr.Zero, empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        // CreateBitmapSourceFromHBitmap copies the pixels, so both handles can be deleted before
        // the BitmapSource is returned.
        MediaEngineNative.DeleteObject(hBitmap);
        MediaEngineNative.DeleteObject(hbitmp.ToPointer());
        return bitmapSource;
    }
    public FillMode GetFillMode() => (FillMode)MediaEngineNative.GraphManager_GetFillMode(m_pGraphManager);
    public int GetState() => MediaEngineNative.GraphManager_GetState(m_pGraphManager);
    public int GetVolume() => MediaEngineNative.GraphManager_GetVolume(m_pGraphManager);
    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasAudio() => MediaEngineNative.GraphManager_HasAudio(m_pGraphManager);
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Pause() => MediaEngineNative.GraphManager_Pause(m_pGraphManager);
    public void PumpPendingEvents() => MediaEngineNative.GraphManager_PumpPendingEvents(m_pGraphManager);
    public void RepaintVideo() => MediaEngineNative.GraphManager_RepaintVideo(m_pGraphManager);
    /// <summary>
    /// The cast keeps the numeric value, so FillMode and VideoFillMode must keep matching members
    /// at the same values, and GetFillMode relies on the same mapping in the other direction.
    /// </summary>
    public void SetFillMode(FillMode value) => MediaEngineNative.GraphManager_SetFillMode(m_pGraphManager, (VideoFillMode)value);
    [return: MarshalAs(UnmanagedType.U1)]
    public bool SetVolume(int volume) => MediaEngineNative.GraphManager_SetVolume(m_pGraphManager, volume);
    public void SetZoom(int x, int y, double level, [MarshalAs(UnmanagedType.U1)] bool zoomTowardsMouseCursor) => MediaEngineNative.GraphManager_SetZoom(m_pGraphManager, x, y, level, zoomTowardsMouseCursor);
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Run() => MediaEngineNative.GraphManager_Run(m_pGraphManager);
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Step(uint frames) => MediaEngineNative.GraphManager_Step(m_pGraphManager, frames);
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Stop() => MediaEngineNative.GraphManager_Stop(m_pGraphManager);
    [return: MarshalAs(UnmanagedType.U1)]
    public bool UpdateRenderSurfaceGeometry() => MediaEngineNative.GraphManager_UpdateRenderSurfaceGeometry(m_pGraphManager);
    public uint WaitForEvents(IntPtr handle) => MediaEngineNative.GraphManager_WaitForEvents(m_pGraphManager, handle.ToPointer());

    /// <summary>
    /// The position is passed through raw in both directions, unlike GetDuration, which is
    /// converted to a TimeSpan.
    /// </summary>
    public long GetPosition() => MediaEngineNative.GraphManager_GetPosition(m_pGraphManager);

    [return: MarshalAs(UnmanagedType.U1)]
    public bool SetPosition(long position) => MediaEngineNative.GraphManager_SetPosition(m_pGraphManager, position);

    /// <summary>
    /// The native value is read as TimeSpan ticks of 100 ns, so 10,000,000 becomes one second.
    /// </summary>
    public TimeSpan GetDuration() => TimeSpan.FromTicks(MediaEngineNative.GraphManager_GetDuration(m_pGraphManager));
    
    
    public double GetPlaybackRate() => MediaEngineNative.GraphManager_GetPlaybackRate(m_pGraphManager);
    /// <summary>
    /// The native bool becomes 1 for success and 0 for failure.
    /// </summary>
    public int SetPlaybackRate(double rate) => MediaEngineNative.GraphManager_SetPlaybackRate(m_pGraphManager, rate) ? 1 : 0;
    /// <summary>
    /// Each status getter asks the graph manager for the source status again, so two getters called
    /// in a row may read different snapshots.
    /// </summary>
    public double GetRenderFrameRate() => MediaEngineNative.SourceStatus_GetRenderFrameRate(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public int GetMissingFrames() => MediaEngineNative.SourceStatus_GetMissingFrames(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public double GetVideoBitrate() => MediaEngineNative.SourceStatus_GetVideoBitrate(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public double GetTargetFrameRate() => MediaEngineNative.SourceStatus_GetTargetFrameRate(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public double GetReceivedFrameRate() => MediaEngineNative.SourceStatus_GetReceivedFrameRate(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public string GetVideoCodecName()
    {
        // The native string is copied into a managed string and then freed with SysFreeString, so
        // the returned value does not depend on native memory. A null pointer gives an empty
        // string.
        var codecName = MediaEngineNative.SourceStatus_GetVideoCodecName(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
        string str = new string(codecName);
        MediaEngineNative.SysFreeString(codecName);
        return str;
    }
    public double GetCaptureJitter() => MediaEngineNative.SourceStatus_GetSourceCaptureCadenceJitter(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public double GetCaptureJitterPeak() => MediaEngineNative.SourceStatus_GetRecentSourceJitterPeak(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetHWDecodingStatus() => MediaEngineNative.GraphManager_GetHWDecodingStatus(m_pGraphManager);
    public double GetTimestampAdjustment() => MediaEngineNative.SourceStatus_GetTimestampAdjustment(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public double GetTimestampAdjustmentSpan() => MediaEngineNative.SourceStatus_GetRecentAdjustmentSpan(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));

    public int GetJitterBufferDuration() => MediaEngineNative.SourceStatus_GetJitterBufferDuration(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));

    public double GetZoomLevel() => MediaEngineNative.GraphManager_GetZoomLevel(m_pGraphManager);
    public int GetRenderMargin() => MediaEngineNative.SourceStatus_GetRenderMargin(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public int GetRenderMarginMin() => MediaEngineNative.SourceStatus_GetRenderMarginMin(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));
    public int GetDroppedFrames() => MediaEngineNative.SourceStatus_GetDroppedFrameCount(MediaEngineNative.GraphManager_GetSourceStatus(m_pGraphManager));

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsBuffering() => MediaEngineNative.GraphManager_IsBuffering(m_pGraphManager);

    public int GetLogId() => MediaEngineNative.GraphManager_GetLogId(m_pGraphManager);

    /// <summary>
    /// Native graph events reach the external delegate unchanged, with the same event code and two
    /// parameters.
    /// </summary>
    private void GraphEventCallback(int evCode, int param1, int param2)
    {
        m_externalGraphEventCallback(evCode, param1, param2);
    }

    /// <summary>
    /// With disposing false nothing is released, so the graph is freed only through Dispose().
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
            CleanupGraph();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
};
}

namespace MediaEngine_Intermediate_WindowHandling
{

    public unsafe partial class RenderSurfaceInterface : IDisposable
    {
        // Pointers to native implementations
        private RenderSurfaceHandler* m_pRenderSurfaceHandler;

        /// <summary>
        /// Release and both branches of Dispose call the same cleanup, so the native handler is
        /// released whether disposing is true or false.
        /// </summary>
        private void Release()
        {
            CleanupRenderSurfaceHandler();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                CleanupRenderSurfaceHandler();
            else
            {
                CleanupRenderSurfaceHandler();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static void DestroyWindow(IntPtr hWnd)
        {
            MediaEngineNative.DestroyWindow((HWND__*)hWnd.ToPointer());
        }

        public IntPtr CreateChildWindow(int x, int y, int width, int height)
        {
            // The raw window pointer from native code is wrapped in an IntPtr without any check,
            // so a failed creation shows up as whatever pointer native code returns.
            return new IntPtr(MediaEngineNative.RenderSurfaceHandler_CreateChildWindow(m_pRenderSurfaceHandler, x, y, width, height));
        }

        public static void HideWindow(IntPtr hWnd)
        {
            MediaEngineNative.Window_Hide((HWND__*)hWnd.ToPointer());
        }

        /// <summary>
        /// The double coordinates are truncated toward zero, so a point of (10.7, 5.2) with a size
        /// of 99.9 by 50.5 becomes 10, 5, 99, 50.
        /// </summary>
        public static void SetClientRectangle(IntPtr hWnd, Point newPosition, Size newSize)
        {
            MediaEngineNative.Window_SetClientRectangle((HWND__*)hWnd.ToPointer(), (int)newPosition.X, (int)newPosition.Y, (int)newSize.Width, (int)newSize.Height);
        }

        public static void ShowWindow(IntPtr hWnd)
        {
            MediaEngineNative.Window_Show((HWND__*)hWnd.ToPointer());
        }

        /// <summary>
        /// This forwards a per-window flag to native code by handle, so it needs no render-surface
        /// instance.
        /// </summary>
        public static void SetHasStream(IntPtr hWnd, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            MediaEngineNative.Window_SetHasStream((HWND__*)hWnd.ToPointer(), value);
        }
    }
}

namespace MediaEngine_Intermediate_Utility
{
public class Win32Utility
{
    /// <summary>
    /// Any nonzero native result maps to true, so a return of 1, or of any other nonzero value,
    /// reads as visible.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool IsWindowVisible(IntPtr hwnd)
    {
        int visible;

        if (MediaEngineNative.IsWindowVisible((HWND__*)hwnd.ToPointer()) == 0)
            visible = 0;
        else
            visible = 1;

        return (byte)visible != 0;
    }
};
}

namespace MediaEngine_Intermediate_WindowHandling
{

    public unsafe partial class RenderWindowInterface : IDisposable
    {
        // Pointers to native implementations
        private RenderWindowHandler* m_pRenderWindowHandler;

        /// <summary>
        /// Release and both branches of Dispose share one cleanup path, as in
        /// RenderSurfaceInterface.
        /// </summary>
        private void Release()
        {
            CleanupRenderWindowHandler();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                CleanupRenderWindowHandler();
            else
            {
                CleanupRenderWindowHandler();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unlike RenderSurfaceInterface.DestroyWindow, this goes through the render-window
        /// handler's own destroy function and not the plain DestroyWindow call.
        /// </summary>
        public static void DestroyWindow(IntPtr hWnd)
        {
            MediaEngineNative.RenderWindowHandler_DestroyWindow((HWND__*)hWnd.ToPointer());
        }

        public IntPtr CreateRenderWindow(int x, int y, int width, int height)
        {
            return new IntPtr(MediaEngineNative.RenderWindowHandler_CreateRenderWindow(m_pRenderWindowHandler, x, y, width, height));
        }

        public static void HideWindow(IntPtr hWnd)
        {
            MediaEngineNative.RenderWindowHandler_HideWindow((HWND__*)hWnd.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetPosition(IntPtr hWnd, IntPtr hwndToInsertAfter, int x, int y, int cx, int cy, uint flags)
        {
            return MediaEngineNative.RenderWindowHandler_SetPosition((HWND__*)hWnd.ToPointer(), (HWND__*)hwndToInsertAfter.ToPointer(), x, y, cx, cy, flags);
        }

        public static void SetClientRectangle(IntPtr hWnd, Point newPosition, Size newSize)
        {
            // Coordinates are truncated to int the same way as in
            // RenderSurfaceInterface.SetClientRectangle.
            MediaEngineNative.RenderWindowHandler_SetClientRectangle((HWND__*)hWnd.ToPointer(), (int)newPosition.X, (int)newPosition.Y, (int)newSize.Width, (int)newSize.Height);
        }

        public static void ShowWindow(IntPtr hWnd)
        {
            MediaEngineNative.RenderWindowHandler_ShowWindow((HWND__*)hWnd.ToPointer());
        }
    }

}

/// <summary>
/// The 40 bytes must stay equal to the sizes passed to new and delete in
/// DisplayAdapterInformationProvider.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 40)]
internal unsafe struct D3DInformationProvider
{
    long inst;
}

namespace MediaEngine_Intermediate_DisplayAdapterInformation
{
    /// <summary>
    /// The parameterless constructor gives 0, 0 and "N/A" as placeholders, and all three values can
    /// be changed later through the properties.
    /// </summary>
    public class DisplayAdapterInformation
    {
        public DisplayAdapterInformation(uint deviceId, uint deviceIndex, string deviceDescription)
        {
            this.deviceId = deviceId;
            this.deviceIndex = deviceIndex;
            this.deviceDescription = deviceDescription;
        }
        public DisplayAdapterInformation()
        {
            this.deviceId = 0;
            this.deviceIndex = 0;
            this.deviceDescription = "N/A";
        }

        public uint DeviceId { get => deviceId; set => deviceId = value; }
        public uint DeviceIndex { get => deviceIndex; set => deviceIndex = value; }
        public string DeviceDescription { get => deviceDescription; set => deviceDescription = value; }

        private uint deviceId;
        private uint deviceIndex;
        private string deviceDescription;
    }

    public unsafe class DisplayAdapterInformationProvider : IDisposable
    {

        private D3DInformationProvider* m_provider;
        public DisplayAdapterInformationProvider()
        {
            // The raw 40-byte block is allocated first and then built in place by CreateInstance,
            // so the block is owned here until construction succeeds.
            D3DInformationProvider* allocation = (D3DInformationProvider*)(void*)MediaEngineNative.@new(40uL);
            bool success = false;
            D3DInformationProvider* provider;
            try
            {
                if (allocation != null)
                {
                    // The pointer returned by CreateInstance replaces the raw allocation, and it
                    // is the one stored and later deleted.
                    provider = (allocation = MediaEngineNative.D3DInformationProvider_CreateInstance(allocation));
                    success = true;
                }
                else
                {
                    // A failed allocation leaves the provider null, and CleanupProvider then skips
                    // both native calls.
                    provider = (allocation = null);
                    success = true;
                }
            }
            catch (Exception)
            {
                // The raw allocation is freed only if CreateInstance threw before success was
                // set; the exception is then rethrown.
                if (!success)
                {
                    MediaEngineNative.delete((void*)allocation, 40uL);
                }
                throw;
            }
            m_provider = provider;
        }
        /// <summary>
        /// Native cleanup runs before the 40-byte block is freed, and the field is nulled so that
        /// repeated Dispose calls do nothing.
        /// </summary>
        private void CleanupProvider()
        {
            var tempProvider = m_provider;
            if (tempProvider != null)
            {
                MediaEngineNative.D3DInformationProvider_Cleanup(tempProvider);
                MediaEngineNative.delete((void*)tempProvider, 40uL);
            }

            m_provider = null;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                CleanupProvider();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace ShutdownHandling
{
    /// <summary>
    /// Handlers are stored on a Stack and run on the same lock that AddHandler takes. The stack is
    /// not cleared after a run, so if both DomainUnload and ProcessExit fire, every handler runs
    /// once for each event.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the instance because the constructor subscribes the
            // handler that takes this lock.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One handler serves both events, so unload and process exit take the same path.
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            // This makes the following try a constrained execution region, so its finally blocks,
            // including Monitor.Exit, are prepared before the try runs.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                // lockTaken becomes true only once the lock is held, so the outer finally releases
                // only a lock that was actually taken.
                Monitor.Enter(@lock, ref lockTaken);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // A Stack enumerates from the most recently pushed item, so handlers run in
                    // reverse order of registration: if A and then B are added, B runs first and
                    // then A.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    // The enumerator is disposed only when it implements IDisposable, and this
                    // finally still runs if a handler throws.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                Monitor.Enter(@lock, ref lockTaken);
                // The handler is prepared when it is registered so that it can run inside the
                // constrained region at unload without being compiled then.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;
    }
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        /// <summary>
        /// This constructor lets the [Serializable] exception be rebuilt from serialized data.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }

}

namespace std
{
    /// <summary>
    /// This 16-byte opaque block is copied and destroyed only through the native helpers below,
    /// never by copying its field.
    /// </summary>
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct exception_ptr
    {
        private long data;

        [SpecialName]
        public static unsafe void CopyFrom(exception_ptr* target, exception_ptr* source)
        {
            // Both pointers go to native code as void*, and the copy is made there.
            MediaEngineNative.__ExceptionPtrCopy((void*)target, (void*)source);
        }

        [SpecialName]
        public static unsafe void Destroy(exception_ptr* target)
        {
            MediaEngineNative.__ExceptionPtrDestroy((void*)target);
        }
    }
}
