// Stands in for the native renderer statistics, transform proxies, render windows and Direct3D adapter query
// of the media engine's C++/CLI bridge (see Module1.cs).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

public static unsafe partial class Module1
{
    // ---- renderer statistics: nothing is decoded or drawn, so every rate and count is zero ----

    public static double Q_VideoRendererStats_GetRenderFrameRate(VideoRendererStats* stats) => Stats(stats);

    public static int Q_VideoRendererStats_GetMissingFrames(VideoRendererStats* stats) => (int)Stats(stats);

    public static double Q_VideoRendererStats_GetVideoBitrate(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetTargetFrameRate(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetReceivedFrameRate(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetCaptureJitter(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetCaptureJitterPeak(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetTimestampAdjustment(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetTimestampAdjustmentSpan(VideoRendererStats* stats) => Stats(stats);

    public static int Q_VideoRendererStats_GetJitterBufferDuration(VideoRendererStats* stats) => (int)Stats(stats);

    public static double Q_VideoRendererStats_GetGraphTime(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetTimeToHttpConnection(VideoRendererStats* stats) => Stats(stats);

    public static double Q_VideoRendererStats_GetTimeToFirstNonPreroll(VideoRendererStats* stats) => Stats(stats);

    public static int Q_VideoRendererStats_GetRenderMargin(VideoRendererStats* stats) => (int)Stats(stats);

    public static int Q_VideoRendererStats_GetRenderMarginMin(VideoRendererStats* stats) => (int)Stats(stats);

    public static int Q_VideoRendererStats_GetDroppedFrames(VideoRendererStats* stats) => (int)Stats(stats);

    public static char* Q_VideoRendererStats_GetVideoCodecName(VideoRendererStats* stats)
    {
        Stats(stats);
        return (char*)Marshal.StringToBSTR(string.Empty);
    }

    public static char* Q_VideoRendererStats_GetAudioCodecName(VideoRendererStats* stats)
    {
        Stats(stats);
        return (char*)Marshal.StringToBSTR(string.Empty);
    }

    private static double Stats(VideoRendererStats* stats)
    {
        Get(stats->Id);
        return 0;
    }

    // ---- dewarp proxy: keeps the view and maps a point of the dewarped image to pan/tilt ----

    public static double Q_DewarpPtzControlProxy_GetPan(DewarpPtzControlProxy* proxy) => Dewarp(proxy).Pan;

    public static void Q_DewarpPtzControlProxy_SetPan(DewarpPtzControlProxy* proxy, double value) => Dewarp(proxy).Pan = value;

    public static double Q_DewarpPtzControlProxy_GetTilt(DewarpPtzControlProxy* proxy) => Dewarp(proxy).Tilt;

    public static void Q_DewarpPtzControlProxy_SetTilt(DewarpPtzControlProxy* proxy, double value) => Dewarp(proxy).Tilt = value;

    public static double Q_DewarpPtzControlProxy_GetFieldOfView(DewarpPtzControlProxy* proxy) => Dewarp(proxy).FieldOfView;

    public static void Q_DewarpPtzControlProxy_SetFieldOfView(DewarpPtzControlProxy* proxy, double value) => Dewarp(proxy).FieldOfView = value;

    public static double Q_DewarpPtzControlProxy_GetEffectLevel(DewarpPtzControlProxy* proxy) => Dewarp(proxy).EffectLevel;

    public static void Q_DewarpPtzControlProxy_SetEffectLevel(DewarpPtzControlProxy* proxy, double value) => Dewarp(proxy).EffectLevel = value;

    public static int Q_DewarpPtzControlProxy_GetTiltOrientation(DewarpPtzControlProxy* proxy) => Dewarp(proxy).TiltOrientation;

    public static void Q_DewarpPtzControlProxy_RedrawFrame(DewarpPtzControlProxy* proxy) => Dewarp(proxy);

    /// <summary>
    /// A pixel of the decoded (dewarped) video to the pan/tilt looking at it: the field of view
    /// spans the width, the centre is the current pan/tilt.
    /// </summary>
    public static void Q_DewarpPtzControlProxy_MapPoint(DewarpPtzControlProxy* proxy, double x, double y, double* pan, double* tilt)
    {
        var graph = Get(proxy->Id);
        var dewarp = Dewarp(proxy);
        var degreesPerPixel = dewarp.FieldOfView / graph.VideoWidth;
        *pan = dewarp.Pan + ((x - (graph.VideoWidth / 2)) * degreesPerPixel);
        *tilt = dewarp.Tilt - ((y - (graph.VideoHeight / 2)) * degreesPerPixel);
    }

    private static DewarpState Dewarp(DewarpPtzControlProxy* proxy) => Get(proxy->Id).Dewarp ?? throw new InvalidOperationException("No dewarp transform.");

    // ---- redaction proxy: bounding boxes with masking effect and key frames ----

    public static void Q_RedactionControlProxy_ResetController(RedactionControlProxy* proxy)
    {
        var redaction = Redaction(proxy);
        redaction.Boxes.Clear();
        redaction.BackgroundMaskingEffect = 0;
    }

    public static int Q_RedactionControlProxy_GetBackgroundMaskingEffect(RedactionControlProxy* proxy) => Redaction(proxy).BackgroundMaskingEffect;

    public static void Q_RedactionControlProxy_SetBackgroundMaskingEffect(RedactionControlProxy* proxy, int value) => Redaction(proxy).BackgroundMaskingEffect = value;

    public static void Q_RedactionControlProxy_SetMaskingEffectOpacity(RedactionControlProxy* proxy, float opacity) => Redaction(proxy).Opacity = opacity;

    public static int Q_RedactionControlProxy_CreateBoundingBox(RedactionControlProxy* proxy, int maskingEffect)
    {
        var redaction = Redaction(proxy);
        var id = ++redaction.LastBoxId;
        redaction.Boxes[id] = new BoundingBox { MaskingEffect = maskingEffect };
        return id;
    }

    public static void Q_RedactionControlProxy_SetMaskingEffect(RedactionControlProxy* proxy, int boundingBoxId, int maskingEffect) => Box(proxy, boundingBoxId).MaskingEffect = maskingEffect;

    public static void Q_RedactionControlProxy_SetBoundingBoxHasEndPoint(RedactionControlProxy* proxy, int boundingBoxId, bool hasEndPoint) => Box(proxy, boundingBoxId).HasEndPoint = hasEndPoint;

    public static void Q_RedactionControlProxy_SetBoundingBoxInterpolation(RedactionControlProxy* proxy, int boundingBoxId, bool interpolate) => Box(proxy, boundingBoxId).Interpolate = interpolate;

    public static void Q_RedactionControlProxy_DeleteBoundingBox(RedactionControlProxy* proxy, int boundingBoxId) => Redaction(proxy).Boxes.Remove(boundingBoxId);

    public static void Q_RedactionControlProxy_AddOrReplaceKeyFrame(RedactionControlProxy* proxy, int boundingBoxId, long timeStamp, float x, float y, float width, float height)
    {
        Box(proxy, boundingBoxId).KeyFrames[timeStamp] = new[] { x, y, width, height };
    }

    public static void Q_RedactionControlProxy_DeleteKeyFrame(RedactionControlProxy* proxy, int boundingBoxId, long timeStamp) => Box(proxy, boundingBoxId).KeyFrames.Remove(timeStamp);

    public static void Q_RedactionControlProxy_RedrawFrame(RedactionControlProxy* proxy) => Redaction(proxy);

    private static RedactionState Redaction(RedactionControlProxy* proxy) => Get(proxy->Id).Redaction ?? throw new InvalidOperationException("No redaction transform.");

    private static BoundingBox Box(RedactionControlProxy* proxy, int boundingBoxId)
    {
        if (!Redaction(proxy).Boxes.TryGetValue(boundingBoxId, out var box))
        {
            throw new ArgumentException("Unknown bounding box " + boundingBoxId, nameof(boundingBoxId));
        }

        return box;
    }

    // ---- render windows: handles of windows kept as their position, size and visibility ----

    public static RenderWindowHandler* Q_RenderWindowHandler_Create(IntPtr owner, uint backgroundColor)
    {
        var handler = (RenderWindowHandler*)@new(8);
        handler->Id = (int)owner;
        return handler;
    }

    public static void Q_RenderWindowHandler_Destroy(RenderWindowHandler* handler) => delete(handler, 8);

    public static HWND__* Q_RenderWindowHandler_CreateRenderWindow(RenderWindowHandler* handler, int x, int y, int width, int height) => CreateWindow((IntPtr)handler->Id, x, y, width, height);

    public static void Q_RenderWindowHandler_DestroyWindow(HWND__* hWnd) => Windows.TryRemove((IntPtr)hWnd, out _);

    public static void Q_RenderWindowHandler_ShowWindow(HWND__* hWnd) => Find(hWnd).Visible = true;

    public static void Q_RenderWindowHandler_HideWindow(HWND__* hWnd) => Find(hWnd).Visible = false;

    public static void Q_RenderWindowHandler_SetClientRectangle(HWND__* hWnd, int x, int y, int width, int height) => Move(hWnd, x, y, width, height);

    public static bool Q_RenderWindowHandler_SetPosition(HWND__* hWnd, HWND__* insertAfter, int x, int y, int cx, int cy, uint flags)
    {
        const uint NoSize = 0x1, NoMove = 0x2;
        var window = Find(hWnd);

        if ((flags & NoMove) == 0)
        {
            window.X = x;
            window.Y = y;
        }

        if ((flags & NoSize) == 0)
        {
            window.Width = cx;
            window.Height = cy;
        }

        return true;
    }

    public static RenderSurfaceHandler* Q_RenderSurfaceHandler_Create(IntPtr parent, uint backgroundColor)
    {
        var handler = (RenderSurfaceHandler*)@new(8);
        handler->Id = (int)parent;
        return handler;
    }

    public static void Q_RenderSurfaceHandler_Destroy(RenderSurfaceHandler* handler) => delete(handler, 8);

    public static HWND__* Q_RenderSurfaceHandler_CreateChildWindow(RenderSurfaceHandler* handler, int x, int y, int width, int height) => CreateWindow((IntPtr)handler->Id, x, y, width, height);

    public static void Q_RenderSurfaceHandler_DestroyWindow(HWND__* hWnd) => Windows.TryRemove((IntPtr)hWnd, out _);

    public static void Q_RenderSurfaceHandler_ShowWindow(HWND__* hWnd) => Find(hWnd).Visible = true;

    public static void Q_RenderSurfaceHandler_HideWindow(HWND__* hWnd) => Find(hWnd).Visible = false;

    public static void Q_RenderSurfaceHandler_SetClientRectangle(HWND__* hWnd, int x, int y, int width, int height) => Move(hWnd, x, y, width, height);

    public static void Q_RenderSurfaceHandler_SetHasStream(HWND__* hWnd, bool value) => Find(hWnd).HasStream = value;

    public static int GetClientSize(HWND__* hWnd, int* width, int* height)
    {
        if (!Windows.TryGetValue((IntPtr)hWnd, out var window))
        {
            return 0;
        }

        *width = window.Width;
        *height = window.Height;
        return 1;
    }

    private static HWND__* CreateWindow(IntPtr parent, int x, int y, int width, int height)
    {
        var handle = (IntPtr)Interlocked.Add(ref lastWindow, 4);
        Windows[handle] = new Window { Parent = parent, X = x, Y = y, Width = width, Height = height };
        return (HWND__*)handle;
    }

    private static Window Find(HWND__* hWnd)
    {
        if (!Windows.TryGetValue((IntPtr)hWnd, out var window))
        {
            throw new ArgumentException("Invalid window handle.", nameof(hWnd));
        }

        return window;
    }

    private static void Move(HWND__* hWnd, int x, int y, int width, int height)
    {
        var window = Find(hWnd);
        window.X = x;
        window.Y = y;
        window.Width = width;
        window.Height = height;
    }

    // ---- Direct3D adapters: no GPU here, so the one adapter is the basic render driver ----

    public static D3DInformationProvider* D3DInformationProvider(D3DInformationProvider* allocation)
    {
        allocation->Id = 1;
        return allocation;
    }

    public static void Q_D3DInformationProvider_Destroy(D3DInformationProvider* provider)
    {
        provider->Id = 0;
    }

    public static bool Q_D3DInformationProvider_IsUsingBasicRenderDriver(D3DInformationProvider* provider) => true;

    public static int Q_D3DInformationProvider_GetAdapterCount(D3DInformationProvider* provider) => 1;

    public static void Q_D3DInformationProvider_GetAdapter(D3DInformationProvider* provider, int index, uint* deviceId, uint* deviceIndex, char** description)
    {
        if (index != 0)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        *deviceId = 0x8C;
        *deviceIndex = 0;
        *description = (char*)Marshal.StringToBSTR("Microsoft Basic Render Driver");
    }
}
