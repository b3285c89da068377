/*
 * Managed wrappers over native media-engine objects held as raw pointers. DirectShowBridge owns a
 * graph-manager pointer and forwards playback, position, volume, zoom and statistics requests to
 * Module1 functions. It also hands out DewarpPtzControlProxyBridge and RedactionControlProxyBridge
 * objects that wrap pointers it gets from that manager. DisplayAdapterInformationProvider
 * allocates and builds its own native provider, while the window-handling classes mostly expose
 * static calls that take a window handle. Nearly every instance member passes its stored pointer
 * to a native call and then calls GC.KeepAlive(this), so the wrapper stays reachable until that
 * call has returned.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace vc.cppcli.attributes.Intermediate
{
    /// <summary>
    /// Can be applied to an assembly any number of times; the constructor drops the name, so the
    /// attribute's only content is the argument recorded in metadata.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Assembly,
        AllowMultiple = true
    )]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }

    }
}

namespace vc.cppcli.modopts
{
    /// <summary>
    /// Empty types with no members; they matter only through their type identity.
    /// </summary>
    internal class IsChar16_t
    {
    }
    internal class IsChar32_t
    {
    }
    internal class ThisPointer
    {
    }
}

namespace MediaEngine_Intermediate_DirectShow
{
    public unsafe partial class DewarpPtzControlProxyBridge
    {
        /// <summary>
        /// Set once by the constructor and never freed by this class, so the proxy's lifetime rests
        /// with whoever supplied the pointer.
        /// </summary>
        private readonly DewarpPtzControlProxy* m_pDewarpPtzControl;

        public DewarpPtzControlProxyBridge(DewarpPtzControlProxy* pVideoTransformProxy)
        {
            m_pDewarpPtzControl = pVideoTransformProxy;
        }

        /// <summary>
        /// Both accessors pass the stored pointer and value straight to native calls, with no range
        /// check or caching in managed code.
        /// </summary>
        public double Pan
        {
            get
            {
                var ret = Module1.Q_DewarpPtzControlProxy_GetPan(m_pDewarpPtzControl);
                // Keeps this bridge reachable until the native call has returned; the same step
                // follows the native calls throughout this file.
                GC.KeepAlive(this);
                return ret;
            }
            set
            {
                Module1.Q_DewarpPtzControlProxy_SetPan(m_pDewarpPtzControl, value);
                GC.KeepAlive(this);
            }
        }

        public double Tilt
        {
            get
            {
                var ret = Module1.Q_DewarpPtzControlProxy_GetTilt(m_pDewarpPtzControl);
                GC.KeepAlive(this);
                return ret;
            }
            set
            {
                Module1.Q_DewarpPtzControlProxy_SetTilt(m_pDewarpPtzControl, value);
                GC.KeepAlive(this);
            }
        }

        public double EffectLevel
        {
            get
            {
                var ret = Module1.Q_DewarpPtzControlProxy_GetEffectLevel(m_pDewarpPtzControl);
                GC.KeepAlive(this);
                return ret;
            }
            set
            {
                Module1.Q_DewarpPtzControlProxy_SetEffectLevel(m_pDewarpPtzControl, value);
                GC.KeepAlive(this);
            }
        }

        public double FieldOfView
        {
            get
            {
                var ret = Module1.Q_DewarpPtzControlProxy_GetFieldOfView(m_pDewarpPtzControl);
                GC.KeepAlive(this);
                return ret;
            }
            set
            {
                Module1.Q_DewarpPtzControlProxy_SetFieldOfView(m_pDewarpPtzControl, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Maps the native integer onto the orientation enum: 1 gives Ceiling, 2 Wall, 3 Desk.
        /// </summary>
        public Telvonex.MediaEngine.Dewarp.Data.TiltOrientation GetTiltOrientation()
        {
            switch (Module1.Q_DewarpPtzControlProxy_GetTiltOrientation(m_pDewarpPtzControl))
            {
                case 1:
                    GC.KeepAlive(this);
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.Ceiling;
                case 2:
                    GC.KeepAlive(this);
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.Wall;
                case 3:
                    GC.KeepAlive(this);
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.Desk;
                // Any other value, such as 0 or 4, falls through to SceneRelative.
                default:
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.SceneRelative;
            }
        }

        public void RedrawFrame()
        {
            Module1.Q_DewarpPtzControlProxy_RedrawFrame(m_pDewarpPtzControl);
            GC.KeepAlive(this);
        }
    }

    public unsafe partial class RedactionControlProxyBridge
    {
        /// <summary>
        /// Not freed by this class; it only stores the pointer given to the constructor.
        /// </summary>
        private readonly RedactionControlProxy* m_pRedactionControl;

        public RedactionControlProxyBridge(RedactionControlProxy* pRedactionControlProxy)
        {
            m_pRedactionControl = pRedactionControlProxy;
        }

        public void ResetController()
        {
            Module1.Q_RedactionControlProxy_ResetController(m_pRedactionControl);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The masking effect is a plain int in both directions; no managed enum or range check
        /// limits it.
        /// </summary>
        public int BackgroundMaskingEffect
        {
            get
            {
                var ret = Module1.Q_RedactionControlProxy_GetBackgroundMaskingEffect(m_pRedactionControl);
                GC.KeepAlive(this);
                return ret;
            }
            set
            {
                Module1.Q_RedactionControlProxy_SetBackgroundMaskingEffect(m_pRedactionControl, value);
                GC.KeepAlive(this);
            }
        }

        public void SetMaskingEffectOpacity(float opacity)
        {
            Module1.Q_RedactionControlProxy_SetMaskingEffectOpacity(m_pRedactionControl, opacity);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns whatever int the native call yields, unchecked, after keeping this bridge alive
        /// across the call.
        /// </summary>
        public int CreateBoundingBox(int maskingEffect)
        {
            int ret = Module1.Q_RedactionControlProxy_CreateBoundingBox(m_pRedactionControl, maskingEffect);
            GC.KeepAlive(this);
            return ret;
        }

        public void SetMaskingEffect(int boundingBoxId, int maskingEffect)
        {
            Module1.Q_RedactionControlProxy_SetMaskingEffect(m_pRedactionControl, boundingBoxId, maskingEffect);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The U1 marshalling marks the bool as a one-byte value at the native boundary.
        /// </summary>
        public void SetBoundingBoxHasEndPoint(int boundingBoxId, [MarshalAs(UnmanagedType.U1)] bool hasEndPoint)
        {
            Module1.Q_RedactionControlProxy_SetBoundingBoxHasEndPoint(m_pRedactionControl, boundingBoxId, hasEndPoint);
            GC.KeepAlive(this);
        }

        public void SetBoundingBoxInterpolation(int boundingBoxId, [MarshalAs(UnmanagedType.U1)] bool interpolate)
        {
            Module1.Q_RedactionControlProxy_SetBoundingBoxInterpolation(m_pRedactionControl, boundingBoxId, interpolate);
            GC.KeepAlive(this);
        }

        public void DeleteBoundingBox(int boundingBoxId)
        {
            Module1.Q_RedactionControlProxy_DeleteBoundingBox(m_pRedactionControl, boundingBoxId);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The bounding-box id and timestamp reach the native call unchanged; no unit conversion
        /// happens here.
        /// </summary>
        public void DeleteKeyFrame(int boundingBoxId, long timeStamp)
        {
            Module1.Q_RedactionControlProxy_DeleteKeyFrame(m_pRedactionControl, boundingBoxId, timeStamp);
            GC.KeepAlive(this);
        }

        public void RedrawFrame()
        {
            Module1.Q_RedactionControlProxy_RedrawFrame(m_pRedactionControl);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Plain data holder with public fields and no behaviour; nothing here fills it in.
    /// </summary>
    public class DirectShowErrorInfo
    {
        public string Message;
        public Exception Exception;
        public int Category;
        public int HResult;
    }

    public unsafe partial class DirectShowBridge : IDisposable
    {
        /// <summary>
        /// Owned native manager; ReleaseGraphManager destroys and frees it and then sets it to
        /// null.
        /// </summary>
        private DirectShowGraphManager* m_pGraphManager;
        private GraphEventDelegate m_internalGraphEventCallback;
        private GraphEventDelegate m_externalGraphEventCallback;

        private void ReleaseGraphManager()
        {
            // Copies the pointer so the destroy and free act on one value before the field is
            // cleared; a null pointer skips both steps.
            var delete_this = m_pGraphManager;
            if (delete_this != null)
            {
                // Destroy runs before delete, and delete is given a size of 8.
                Module1.Q_DirectShowGraphManager_Destroy(delete_this);
                Module1.delete(delete_this, 8);
            }

            m_pGraphManager = null;
        }

        /// <summary>
        /// Returns null when the native side has no image. Otherwise it turns the returned bitmap
        /// handle into a WPF BitmapSource and deletes both GDI handles before returning.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource GetCurrentImage()
        {
            var pBitmap = Module1.Q_DirectShowGraphManager_GetCurrentImage(m_pGraphManager);
            if (pBitmap == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            else
            {
                var bitmap = new System.IntPtr(pBitmap);
                // FromHbitmap builds a GDI+ image from the native handle, and GetHbitmap then
                // makes a second, separate GDI handle from that image.
                var hBitmap = System.Drawing.Image.FromHbitmap(bitmap).GetHbitmap();

                // Int32Rect.Empty takes the whole bitmap, and FromEmptyOptions keeps its original
                // size.
                var bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                // Both the native handle and the second handle are deleted once the BitmapSource
                // exists, so neither outlives this call.
                Module1.DeleteObject(pBitmap);
                Module1.DeleteObject(hBitmap.ToPointer());

                GC.KeepAlive(this);

                return bitmapSource;
            }
        }

        public Telvonex.MediaEngine.Streaming.Data.FillMode GetFillMode()
        {
            var ret = Module1.Q_DirectShowGraphManager_GetFillMode(m_pGraphManager);
            GC.KeepAlive(this);
            // A plain cast with no validation: an int outside the enum's defined members yields an
            // unnamed FillMode value.
            return (Telvonex.MediaEngine.Streaming.Data.FillMode)ret;
        }

        public int GetState()
        {
            int ret = Module1.Q_DirectShowGraphManager_GetState(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        public int GetVolume()
        {
            int ret = Module1.Q_DirectShowGraphManager_GetVolume(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasAudio()
        {
            var ret = Module1.Q_DirectShowGraphManager_HasAudio(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Pause()
        {
            var ret = Module1.Q_DirectShowGraphManager_Pause(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        public void PumpPendingEvents()
        {
            Module1.Q_DirectShowGraphManager_PumpPendingEvents(m_pGraphManager);
            GC.KeepAlive(this);
        }

        public void RepaintVideo()
        {
            Module1.Q_DirectShowGraphManager_RepaintVideo(m_pGraphManager);
            GC.KeepAlive(this);
        }

        public void SetFillMode(Telvonex.MediaEngine.Streaming.Data.FillMode value)
        {
            Module1.Q_DirectShowGraphManager_SetFillMode(m_pGraphManager, value);
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetVolume(int volume)
        {
            var ret = Module1.Q_DirectShowGraphManager_SetVolume(m_pGraphManager, volume);
            GC.KeepAlive(this);
            return ret;
        }

        public void SetZoom(int x, int y, double level, [MarshalAs(UnmanagedType.U1)] bool zoomTowardsMouseCursor)
        {
            Module1.Q_DirectShowGraphManager_SetZoom(m_pGraphManager, x, y, level, zoomTowardsMouseCursor);
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Run()
        {
            var ret = Module1.Q_DirectShowGraphManager_Run(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Step(uint frames)
        {
            // The frame count goes to the native step call unchanged, and its bool result is
            // returned as is.
            bool ret = Module1.Q_DirectShowGraphManager_Step(m_pGraphManager, frames);
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Stop()
        {
            var ret = Module1.Q_DirectShowGraphManager_Stop(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateRenderSurfaceGeometry()
        {
            bool ret = Module1.Q_DirectShowGraphManager_UpdateRenderSurfaceGeometry(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Builds a new bridge on each call around the pointer the manager returns. The bridge
        /// holds only that raw pointer and frees nothing.
        /// </summary>
        public DewarpPtzControlProxyBridge GetVideoTransformProxyBridge()
        {
            var ret = new DewarpPtzControlProxyBridge(Module1.Q_DirectShowGraphManager_GetDewarpPtzControlProxy(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public RedactionControlProxyBridge GetRedactionControlProxyBridge()
        {
            var ret = new RedactionControlProxyBridge(Module1.Q_DirectShowGraphManager_GetRedactionControlProxy(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public uint WaitForEvents(System.IntPtr handle)
        {
            // The handle's raw pointer is passed through, and the uint result is returned
            // unconverted.
            var ret = Module1.Q_DirectShowGraphManager_WaitForEvents(m_pGraphManager, handle.ToPointer());
            GC.KeepAlive(this);
            return ret;
        }

        public long GetPosition()
        {
            var ret = Module1.Q_DirectShowGraphManager_GetPosition(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetPosition(long position)
        {
            var ret = Module1.Q_DirectShowGraphManager_SetPosition(m_pGraphManager, position);
            GC.KeepAlive(this);
            return ret;
        }

        public long GetCurrentUtcPositionFromRenderer()
        {
            long ret = Module1.Q_DirectShowGraphManager_GetCurrentUtcPositionFromRenderer(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        public TimeSpan GetDuration()
        {
            // The native value is taken as 100-nanosecond ticks: for example, 50,000,000 gives a
            // TimeSpan of 5 seconds.
            var duration = TimeSpan.FromTicks(Module1.Q_DirectShowGraphManager_GetDuration(m_pGraphManager));
            GC.KeepAlive(this);
            return duration;
        }

        public double GetPlaybackRate()
        {
            var ret = Module1.Q_DirectShowGraphManager_GetPlaybackRate(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        public int SetPlaybackRate(double rate)
        {
            bool ret = Module1.Q_DirectShowGraphManager_SetPlaybackRate(m_pGraphManager, rate);
            GC.KeepAlive(this);
            // Turns the native bool into an int: true gives 1, false gives 0.
            return ret ? 1 : 0;
        }

        public double GetRenderFrameRate()
        {
            // The statistics object is fetched afresh from the manager on every call and then
            // queried, so nothing is cached between calls.
            var ret = Module1.Q_VideoRendererStats_GetRenderFrameRate(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public int GetMissingFrames()
        {
            var ret = Module1.Q_VideoRendererStats_GetMissingFrames(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetVideoBitrate()
        {
            var ret = Module1.Q_VideoRendererStats_GetVideoBitrate(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetTargetFrameRate()
        {
            var ret = Module1.Q_VideoRendererStats_GetTargetFrameRate(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetReceivedFrameRate()
        {
            var ret = Module1.Q_VideoRendererStats_GetReceivedFrameRate(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public string GetVideoCodecName()
        {
            var pName = Module1.Q_VideoRendererStats_GetVideoCodecName(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            // new string(char*) copies the null-terminated UTF-16 text into a managed string, so
            // the native buffer can be freed next; a null pointer yields an empty string.
            var name = new string((char*)pName);

            // Must come after the copy above, since the string is read from this buffer.
            Module1.SysFreeString(pName);
            GC.KeepAlive(this);
            return name;
        }

        public string GetAudioCodecName()
        {
            var pName = Module1.Q_VideoRendererStats_GetAudioCodecName(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            // Same copy-then-free order as GetVideoCodecName.
            var name = new string((char*)pName);

            Module1.SysFreeString(pName);
            GC.KeepAlive(this);
            return name;
        }

        public double GetCaptureJitter()
        {
            var ret = Module1.Q_VideoRendererStats_GetCaptureJitter(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetCaptureJitterPeak()
        {
            var ret = Module1.Q_VideoRendererStats_GetCaptureJitterPeak(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHWDecodingStatus()
        {
            bool ret = Module1.Q_DirectShowGraphManager_GetHWDecodingStatus(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        public double GetTimestampAdjustment()
        {
            var ret = Module1.Q_VideoRendererStats_GetTimestampAdjustment(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetTimestampAdjustmentSpan()
        {
            var ret = Module1.Q_VideoRendererStats_GetTimestampAdjustmentSpan(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public int GetJitterBufferDuration()
        {
            var ret = Module1.Q_VideoRendererStats_GetJitterBufferDuration(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetGraphTime()
        {
            var ret = Module1.Q_VideoRendererStats_GetGraphTime(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetTimeToHttpConnection()
        {
            var ret = Module1.Q_VideoRendererStats_GetTimeToHttpConnection(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetTimeToFirstNonPreroll()
        {
            var ret = Module1.Q_VideoRendererStats_GetTimeToFirstNonPreroll(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public double GetZoomLevel()
        {
            var ret = Module1.Q_DirectShowGraphManager_GetZoomLevel(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        public int GetRenderMargin()
        {
            var ret = Module1.Q_VideoRendererStats_GetRenderMargin(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public int GetRenderMarginMin()
        {
            var ret = Module1.Q_VideoRendererStats_GetRenderMarginMin(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        public int GetDroppedFrames()
        {
            var ret = Module1.Q_VideoRendererStats_GetDroppedFrames(Module1.Q_DirectShowGraphManager_GetVideoRendererStats(m_pGraphManager));
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsBuffering()
        {
            var ret = Module1.Q_DirectShowGraphManager_IsBuffering(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        public int GetLogId()
        {
            var ret = Module1.Q_DirectShowGraphManager_GetLogId(m_pGraphManager);
            GC.KeepAlive(this);
            return ret;
        }

        private void GraphEventCallback(Int32 evCode, Int32 param1, Int32 param2)
        {
            // Forwards the three event values to the external delegate; if that field is null,
            // this throws NullReferenceException.
            m_externalGraphEventCallback(evCode, param1, param2);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Checks dewarp first, then stitching, then redaction. The first one that is not its
        /// "none" value decides the result. A configuration with both dewarp and redaction set
        /// returns Dewarp. A configuration with none of them returns Undefined.
        /// </summary>
        private VideoTransformUsage GetVideoTransformUsage(Telvonex.MediaEngine.Streaming.VideoTransformConfiguration videoTransformConfiguration)
        {
            if (videoTransformConfiguration.DewarpConfiguration != Telvonex.MediaEngine.Dewarp.DewarpConfiguration.NoDewarp)
            {
                GC.KeepAlive(this);

                return VideoTransformUsage.Dewarp;
            }
            else
            if (videoTransformConfiguration.StitcherConfiguration != Telvonex.MediaEngine.Stitching.StitcherConfiguration.NoStitching)
            {
                GC.KeepAlive(this);

                return VideoTransformUsage.Stitcher;
            }
            else
            if (videoTransformConfiguration.RedactionConfiguration != Telvonex.MediaEngine.Redaction.RedactionConfiguration.NoRedaction)
            {
                GC.KeepAlive(this);

                return VideoTransformUsage.Redaction;
            }

            return VideoTransformUsage.Undefined;
        }

        /// <summary>
        /// Only Horizontal and Vertical have counterparts; any other value becomes Undefined.
        /// </summary>
        private SplitMode Convert(Telvonex.MediaEngine.Shared.Split.SplitMode splitMode)
        {
            switch (splitMode)
            {
                case Telvonex.MediaEngine.Shared.Split.SplitMode.Horizontal:
                    return SplitMode.Horizontal;
                case Telvonex.MediaEngine.Shared.Split.SplitMode.Vertical:
                    return SplitMode.Vertical;
                default:
                    return SplitMode.Undefined;
            }
        }

        /// <summary>
        /// Native cleanup happens only when disposing is true, that is, through the public Dispose.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseGraphManager();
            }
        }

        /// <summary>
        /// Calling this twice is harmless for the native manager, because ReleaseGraphManager finds
        /// the field already null.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace std
{
    /// <summary>
    /// The attribute fixes the struct at 16 bytes even though its only field is an 8-byte long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct exception_ptr
    {
        private long storage;

        /// <summary>
        /// Passes the pointer unchanged to Module1.__ExceptionPtrDestroy.
        /// </summary>
        [SpecialName]
        public static unsafe void Destroy(exception_ptr* pointer)
        {
            Module1.__ExceptionPtrDestroy(pointer);
        }
    }
}

namespace MediaEngine_Intermediate_DisplayAdapterInformation
{
    /// <summary>
    /// Plain data holder for an adapter's id, index and description, with no link to native code.
    /// </summary>
    public class DisplayAdapterInformation
    {
        private uint deviceId;
        private uint deviceIndex;
        private string deviceDescription;

        public DisplayAdapterInformation(uint deviceId, uint deviceIndex, string deviceDescription)
        {
            this.deviceId = deviceId;
            this.deviceIndex = deviceIndex;
            this.deviceDescription = deviceDescription;
        }

        /// <summary>
        /// Zero for both numbers and "N/A" as the description when no adapter data is supplied.
        /// </summary>
        public DisplayAdapterInformation()
        {
            this.deviceId = 0u;
            this.deviceIndex = 0u;
            this.deviceDescription = "N/A";
        }

        public uint DeviceId
        {
            get => this.deviceId;
            set => this.deviceId = value;
        }

        public uint DeviceIndex
        {
            get => this.deviceIndex;
            set => this.deviceIndex = value;
        }

        public string DeviceDescription
        {
            get => this.deviceDescription;
            set => this.deviceDescription = value;
        }
    }

    public unsafe partial class DisplayAdapterInformationProvider : IDisposable
    {
        /// <summary>
        /// Created at the end of the constructor, so it exists only if native construction did not
        /// throw.
        /// </summary>
        object syncRoot;
        private D3DInformationProvider* m_provider;

        /// <summary>
        /// Allocates 40 bytes and builds the native provider in them. If building it throws,
        /// success stays false and the finally block frees the block before the exception
        /// propagates.
        /// </summary>
        public DisplayAdapterInformationProvider()
        {
            var allocation = (D3DInformationProvider*)Module1.@new(40uL);
            bool success = false;

            try
            {
                // A null allocation is not treated as an error: m_provider stays null and
                // construction finishes normally.
                if (allocation != null)
                {
                    m_provider = Module1.D3DInformationProvider(allocation);
                    success = true;
                }
                else
                {
                    m_provider = null;
                    success = true;
                }
            }
            finally
            {
                // Runs only when the in-place build threw, because every other path sets success
                // to true first.
                if (!success)
                {
                    Module1.delete(allocation, 40);
                }
            }

            syncRoot = new object();
        }

        private void ReleaseProvider()
        {
            // The pointer is nulled after deletion, so a second Dispose skips the destroy and
            // free.
            if (m_provider != null)
            {
                Module1.Q_D3DInformationProvider_Destroy(m_provider);
                // The size passed to delete matches the 40 bytes allocated in the constructor.
                Module1.delete(m_provider, 40);
                m_provider = null;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// ReleaseProvider runs only when disposing is true, that is, through the public Dispose.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseProvider();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace MediaEngine_Intermediate_WindowHandling
{
    public unsafe partial class RenderSurfaceInterface : IDisposable
    {
        private RenderSurfaceHandler* m_pRenderSurfaceHandler;

        private void DestroyHandler()
            => FinalizeHandler();

        /// <summary>
        /// Static: acts on the given handle alone and does not touch m_pRenderSurfaceHandler.
        /// </summary>
        public static void DestroyWindow(System.IntPtr hWnd)
        {
            Module1.Q_RenderSurfaceHandler_DestroyWindow((HWND__*)hWnd.ToPointer());
        }

        public System.IntPtr
            CreateChildWindow(int x, int y, int width, int height)
        {
            IntPtr ret;
            {
                var t = m_pRenderSurfaceHandler;
                // Passes the instance's handler with the requested rectangle and wraps the
                // returned native window pointer in an IntPtr.
                ret = new IntPtr(Module1.Q_RenderSurfaceHandler_CreateChildWindow(t, x, y, width, height));
            }
            IntPtr result = ret;

            GC.KeepAlive(this);
            return result;
        }

        public static void HideWindow(System.IntPtr hWnd)
        {
            Module1.Q_RenderSurfaceHandler_HideWindow((HWND__*)hWnd.ToPointer());
        }

        /// <summary>
        /// The double coordinates and size are cast to int, which truncates toward zero: 10.7
        /// becomes 10 and -3.5 becomes -3.
        /// </summary>
        public static void SetClientRectangle(System.IntPtr hWnd, System.Windows.Point newPosition, System.Windows.Size newSize)
        {
            int height = (int)newSize.Height;
            int width = (int)newSize.Width;
            int y = (int)newPosition.Y;
            int x = (int)newPosition.X;

            Module1.Q_RenderSurfaceHandler_SetClientRectangle((HWND__*)hWnd.ToPointer(), x, y, width, height);
        }

        public static void ShowWindow(System.IntPtr hWnd
        ) => Module1.Q_RenderSurfaceHandler_ShowWindow((HWND__*)hWnd.ToPointer());

        public static void SetHasStream(System.IntPtr hWnd,
        [MarshalAs(UnmanagedType.U1)] bool value
        ) => Module1.Q_RenderSurfaceHandler_SetHasStream((HWND__*)hWnd.ToPointer(), value);


        /// <summary>
        /// Calls FinalizeHandler whether disposing is true or false.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            FinalizeHandler();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace MediaEngine_Intermediate_WindowHandling
{
    public unsafe partial class RenderWindowInterface : IDisposable
    {
        private RenderWindowHandler* m_pRenderWindowHandler;

        private void DestroyHandler()
            => FinalizeHandler();

        public static void DestroyWindow(System.IntPtr hWnd
            ) => Module1.Q_RenderWindowHandler_DestroyWindow((HWND__*)hWnd.ToPointer());

        /// <summary>
        /// Same pattern as CreateChildWindow, but through the render-window handler.
        /// </summary>
        public System.IntPtr CreateRenderWindow(int x, int y, int width, int height)
        {
            var t = m_pRenderWindowHandler;
            IntPtr result = new IntPtr(Module1.Q_RenderWindowHandler_CreateRenderWindow(t, x, y, width, height));

            GC.KeepAlive(this);
            return result;
        }

        public static void HideWindow(System.IntPtr hWnd
        ) => Module1.Q_RenderWindowHandler_HideWindow((HWND__*)hWnd.ToPointer());

        /// <summary>
        /// All seven values pass straight through after each handle is converted to a native window
        /// pointer; the native bool is returned as is.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetPosition(
            System.IntPtr hWnd,
            System.IntPtr hwndToInsertAfter,
            int x,
            int y,
            int cx,
            int cy,
            uint flags
        ) => Module1.Q_RenderWindowHandler_SetPosition((HWND__*)hWnd.ToPointer(), (HWND__*)hwndToInsertAfter.ToPointer(), x, y, cx, cy, flags);

        /// <summary>
        /// Truncates toward zero in the same way as RenderSurfaceInterface.SetClientRectangle.
        /// </summary>
        public static void SetClientRectangle(System.IntPtr hWnd, System.Windows.Point newPosition, System.Windows.Size newSize)
        {
            int height = (int)newSize.Height;
            int width = (int)newSize.Width;
            int y = (int)newPosition.Y;
            int x = (int)newPosition.X;

            Module1.Q_RenderWindowHandler_SetClientRectangle((HWND__*)hWnd.ToPointer(), x, y, width, height);
        }

        public static void ShowWindow(System.IntPtr hWnd
        ) => Module1.Q_RenderWindowHandler_ShowWindow((HWND__*)hWnd.ToPointer());

        /// <summary>
        /// Like RenderSurfaceInterface, this calls FinalizeHandler regardless of the flag.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            FinalizeHandler();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace MediaEngine_Intermediate_Utility
{
    public unsafe partial class Win32Utility
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsWindowVisible(System.IntPtr hwnd)
        {
            // Any non-zero native result counts as visible.
            return Module1.IsWindowVisible((HWND__*)hwnd.ToPointer()) != 0;
        }
    }
}
