// Stands in for the native entry points of the media engine's C++/CLI bridge (the DirectShow graph manager,
// its renderer statistics, the dewarp and redaction proxies, the render windows and the Direct3D adapter
// query). No graph is built and no frame is decoded or drawn: a graph opens for any absolute source URI,
// keeps the state it is given (play state, position, rate, volume, fill mode, digital zoom), reports state
// changes as graph events, and computes the renderer geometry from the surface and the video size it assumes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Telvonex.MediaEngine.Streaming.Data;

public static unsafe partial class Module1
{
    private const int StateChange = 50;

    // DirectShow's FILTER_STATE.
    private const int Stopped = 0, Paused = 1, Running = 2;

    private const uint WaitTimeout = 0x102;

    private static readonly ConcurrentDictionary<int, Graph> Graphs = new ConcurrentDictionary<int, Graph>();

    private static readonly ConcurrentDictionary<IntPtr, Window> Windows = new ConcurrentDictionary<IntPtr, Window>();

    private static int lastId;

    private static int lastWindow = 0x1000;

    // ---- memory and Win32 ----

    public static void* @new(ulong size) => Marshal.AllocHGlobal((IntPtr)(long)size).ToPointer();

    public static void delete(void* pointer, ulong size) => Marshal.FreeHGlobal((IntPtr)pointer);

    public static int DeleteObject(void* gdiObject) => gdiObject != null ? 1 : 0;

    public static void SysFreeString(char* value) => Marshal.FreeBSTR((IntPtr)value);

    public static void __ExceptionPtrDestroy(void* pointer)
    {
    }

    public static int IsWindowVisible(HWND__* hwnd) => Windows.TryGetValue((IntPtr)hwnd, out var window) && window.Visible ? 1 : 0;

    // ---- graph manager ----

    public static DirectShowGraphManager* Q_DirectShowGraphManager_Create(NativeGraphEventCallback callback)
    {
        var graph = new Graph { Id = Interlocked.Increment(ref lastId), Callback = callback };
        Graphs[graph.Id] = graph;
        var pointer = (DirectShowGraphManager*)@new(8);
        pointer->Id = graph.Id;
        return pointer;
    }

    public static void Q_DirectShowGraphManager_Destroy(DirectShowGraphManager* manager)
    {
        if (Graphs.TryRemove(manager->Id, out var graph))
        {
            graph.Signal.Dispose();
        }
    }

    /// <summary>
    /// Opens the source onto the render surface, paused at the start position; an empty or relative
    /// source fails with E_INVALIDARG as the last error.
    /// </summary>
    public static bool Q_DirectShowGraphManager_Open(DirectShowGraphManager* manager, string source, IntPtr renderSurface, bool renderAudio, long initialPosition, double initialRate, FillMode fillMode, int transformUsage)
    {
        var graph = Get(manager);

        if (!Uri.TryCreate(source, UriKind.Absolute, out var uri))
        {
            graph.SetError("Invalid source", unchecked((int)0x80070057), 1);
            return false;
        }

        graph.Source = uri;
        graph.RenderSurface = renderSurface;
        graph.HasAudio = renderAudio;
        graph.Position = initialPosition;
        graph.Rate = initialRate;
        graph.FillMode = fillMode;
        graph.TransformUsage = transformUsage;
        graph.Dewarp = transformUsage == 1 ? new DewarpState() : null;
        graph.Redaction = transformUsage == 3 ? new RedactionState() : null;
        return true;
    }

    public static string Q_DirectShowGraphManager_GetLastErrorMessage(DirectShowGraphManager* manager) => Get(manager).ErrorMessage;

    public static int Q_DirectShowGraphManager_GetLastErrorHResult(DirectShowGraphManager* manager) => Get(manager).ErrorHResult;

    public static int Q_DirectShowGraphManager_GetLastErrorCategory(DirectShowGraphManager* manager) => Get(manager).ErrorCategory;

    public static bool Q_DirectShowGraphManager_Run(DirectShowGraphManager* manager) => Get(manager).ChangeState(Running);

    public static bool Q_DirectShowGraphManager_Pause(DirectShowGraphManager* manager) => Get(manager).ChangeState(Paused);

    public static bool Q_DirectShowGraphManager_Stop(DirectShowGraphManager* manager) => Get(manager).ChangeState(Stopped);

    public static int Q_DirectShowGraphManager_GetState(DirectShowGraphManager* manager) => Get(manager).State;

    /// <summary>
    /// Stepping needs a paused graph; each frame moves the position one frame time (25 fps).
    /// </summary>
    public static bool Q_DirectShowGraphManager_Step(DirectShowGraphManager* manager, uint frames)
    {
        var graph = Get(manager);

        if (graph.State != Paused)
        {
            return false;
        }

        graph.Position += frames * TimeSpan.TicksPerSecond / 25;
        graph.Post(36, 0, 0);
        return true;
    }

    public static uint Q_DirectShowGraphManager_WaitForEvents(DirectShowGraphManager* manager, void* workItemEvent)
    {
        var graph = Get(manager);
        using (var workItem = new ManualResetEvent(false))
        {
            workItem.SafeWaitHandle = new SafeWaitHandle((IntPtr)workItemEvent, false);
            var index = WaitHandle.WaitAny(new WaitHandle[] { workItem, graph.Signal }, 100);
            return index == WaitHandle.WaitTimeout ? WaitTimeout : (uint)index;
        }
    }

    /// <summary>
    /// Hands the queued graph events to the bridge's callback, oldest first.
    /// </summary>
    public static void Q_DirectShowGraphManager_PumpPendingEvents(DirectShowGraphManager* manager)
    {
        var graph = Get(manager);

        while (graph.Events.TryDequeue(out var e))
        {
            graph.Callback?.Invoke(e.Code, e.Param1, e.Param2);
        }

        graph.Signal.Reset();
    }

    public static void Q_DirectShowGraphManager_RepaintVideo(DirectShowGraphManager* manager) => Get(manager);

    public static bool Q_DirectShowGraphManager_UpdateRenderSurfaceGeometry(DirectShowGraphManager* manager)
    {
        return Get(manager).Source != null;
    }

    public static void* Q_DirectShowGraphManager_GetCurrentImage(DirectShowGraphManager* manager) => null;

    public static int Q_DirectShowGraphManager_GetFillMode(DirectShowGraphManager* manager) => (int)Get(manager).FillMode;

    public static void Q_DirectShowGraphManager_SetFillMode(DirectShowGraphManager* manager, FillMode fillMode) => Get(manager).FillMode = fillMode;

    public static int Q_DirectShowGraphManager_GetVolume(DirectShowGraphManager* manager) => Get(manager).Volume;

    /// <summary>
    /// DirectShow volume: -10000 (silence) to 0 (full), in hundredths of a decibel.
    /// </summary>
    public static bool Q_DirectShowGraphManager_SetVolume(DirectShowGraphManager* manager, int volume)
    {
        var graph = Get(manager);

        if (!graph.HasAudio || volume < -10000 || volume > 0)
        {
            return false;
        }

        graph.Volume = volume;
        return true;
    }

    public static bool Q_DirectShowGraphManager_HasAudio(DirectShowGraphManager* manager) => Get(manager).HasAudio;

    public static long Q_DirectShowGraphManager_GetPosition(DirectShowGraphManager* manager) => Get(manager).Position;

    public static bool Q_DirectShowGraphManager_SetPosition(DirectShowGraphManager* manager, long position)
    {
        if (position < 0)
        {
            return false;
        }

        Get(manager).Position = position;
        return true;
    }

    public static long Q_DirectShowGraphManager_GetCurrentUtcPositionFromRenderer(DirectShowGraphManager* manager) => Get(manager).Position;

    public static long Q_DirectShowGraphManager_GetDuration(DirectShowGraphManager* manager) => 0;

    public static double Q_DirectShowGraphManager_GetPlaybackRate(DirectShowGraphManager* manager) => Get(manager).Rate;

    public static bool Q_DirectShowGraphManager_SetPlaybackRate(DirectShowGraphManager* manager, double rate)
    {
        if (rate == 0)
        {
            return false;
        }

        Get(manager).Rate = rate;
        return true;
    }

    public static bool Q_DirectShowGraphManager_GetHWDecodingStatus(DirectShowGraphManager* manager) => false;

    public static bool Q_DirectShowGraphManager_IsBuffering(DirectShowGraphManager* manager) => false;

    public static int Q_DirectShowGraphManager_GetLogId(DirectShowGraphManager* manager) => Get(manager).Id;

    public static double Q_DirectShowGraphManager_GetZoomLevel(DirectShowGraphManager* manager) => Get(manager).ZoomLevel;

    /// <summary>
    /// Zooms to the level; towards the cursor moves the centre to the cursor's point of the video.
    /// </summary>
    public static void Q_DirectShowGraphManager_SetZoom(DirectShowGraphManager* manager, int x, int y, double level, bool zoomTowardsMouseCursor)
    {
        var graph = Get(manager);

        if (zoomTowardsMouseCursor)
        {
            graph.ImageCoords(x, y, out var videoX, out var videoY);
            graph.CenterX = videoX / graph.VideoWidth - 0.5;
            graph.CenterY = videoY / graph.VideoHeight - 0.5;
        }

        graph.ZoomLevel = Math.Max(1, level);
        graph.ClampCenter();
    }

    public static void Q_DirectShowGraphManager_GetDigitalZoomState(DirectShowGraphManager* manager, double* centerX, double* centerY, double* zoomLevel)
    {
        var graph = Get(manager);
        *centerX = graph.CenterX;
        *centerY = graph.CenterY;
        *zoomLevel = graph.ZoomLevel;
    }

    public static void Q_DirectShowGraphManager_SetDigitalZoomState(DirectShowGraphManager* manager, double centerX, double centerY, double zoomLevel)
    {
        var graph = Get(manager);
        graph.ZoomLevel = Math.Max(1, zoomLevel);
        graph.CenterX = centerX;
        graph.CenterY = centerY;
        graph.ClampCenter();
    }

    public static void Q_DirectShowGraphManager_SetCenterPoint(DirectShowGraphManager* manager, double x, double y)
    {
        var graph = Get(manager);
        graph.CenterX = x;
        graph.CenterY = y;
        graph.ClampCenter();
    }

    public static void Q_DirectShowGraphManager_GetImageCoords(DirectShowGraphManager* manager, double x, double y, double* videoX, double* videoY)
    {
        Get(manager).ImageCoords(x, y, out *videoX, out *videoY);
    }

    public static void Q_DirectShowGraphManager_GetSourceRectangle(DirectShowGraphManager* manager, double* x, double* y, double* width, double* height)
    {
        var graph = Get(manager);
        graph.SourceRectangle(out *x, out *y, out *width, out *height);
    }

    public static void Q_DirectShowGraphManager_GetDestinationRectangle(DirectShowGraphManager* manager, double* x, double* y, double* width, double* height)
    {
        var graph = Get(manager);
        graph.DestinationRectangle(out *x, out *y, out *width, out *height);
    }

    public static void Q_DirectShowGraphManager_GetDecodedVideoSize(DirectShowGraphManager* manager, double* width, double* height)
    {
        var graph = Get(manager);
        *width = graph.VideoWidth;
        *height = graph.VideoHeight;
    }

    public static void Q_DirectShowGraphManager_GetRenderedVideoSize(DirectShowGraphManager* manager, double* width, double* height)
    {
        var graph = Get(manager);
        graph.DestinationRectangle(out _, out _, out *width, out *height);
    }

    public static VideoRendererStats* Q_DirectShowGraphManager_GetVideoRendererStats(DirectShowGraphManager* manager)
    {
        Get(manager);
        return (VideoRendererStats*)manager;
    }

    public static DewarpPtzControlProxy* Q_DirectShowGraphManager_GetDewarpPtzControlProxy(DirectShowGraphManager* manager)
    {
        return Get(manager).Dewarp != null ? (DewarpPtzControlProxy*)manager : null;
    }

    public static RedactionControlProxy* Q_DirectShowGraphManager_GetRedactionControlProxy(DirectShowGraphManager* manager)
    {
        return Get(manager).Redaction != null ? (RedactionControlProxy*)manager : null;
    }

    private static Graph Get(DirectShowGraphManager* manager)
    {
        if (manager == null || !Graphs.TryGetValue(manager->Id, out var graph))
        {
            throw new InvalidOperationException("No graph manager.");
        }

        return graph;
    }

    private static Graph Get(int id)
    {
        if (!Graphs.TryGetValue(id, out var graph))
        {
            throw new InvalidOperationException("No graph manager.");
        }

        return graph;
    }

    private sealed class Graph
    {
        public int Id;
        public NativeGraphEventCallback Callback;
        public readonly ConcurrentQueue<(int Code, int Param1, int Param2)> Events = new ConcurrentQueue<(int, int, int)>();
        public readonly ManualResetEvent Signal = new ManualResetEvent(false);
        public Uri Source;
        public IntPtr RenderSurface;
        public int State = Stopped;
        public bool HasAudio;
        public int Volume;
        public long Position;
        public double Rate = 1;
        public FillMode FillMode;
        public int TransformUsage;
        public double ZoomLevel = 1;
        public double CenterX;
        public double CenterY;
        public double VideoWidth = 1920;
        public double VideoHeight = 1080;
        public string ErrorMessage = string.Empty;
        public int ErrorHResult;
        public int ErrorCategory;
        public DewarpState Dewarp;
        public RedactionState Redaction;

        public void SetError(string message, int hresult, int category)
        {
            this.ErrorMessage = message;
            this.ErrorHResult = hresult;
            this.ErrorCategory = category;
        }

        public bool ChangeState(int state)
        {
            if (this.Source == null)
            {
                this.SetError("No source is open", unchecked((int)0x8004025F), 4);
                return false;
            }

            this.State = state;
            this.Post(StateChange, state, 0);
            return true;
        }

        public void Post(int code, int param1, int param2)
        {
            this.Events.Enqueue((code, param1, param2));
            this.Signal.Set();
        }

        public void ClampCenter()
        {
            // The visible part of the video (1/zoom of it) must stay inside the video.
            var limit = 0.5 - (0.5 / this.ZoomLevel);
            this.CenterX = Math.Max(-limit, Math.Min(limit, this.CenterX));
            this.CenterY = Math.Max(-limit, Math.Min(limit, this.CenterY));
        }

        public void SurfaceSize(out double width, out double height)
        {
            if (Windows.TryGetValue(this.RenderSurface, out var window) && window.Width > 0 && window.Height > 0)
            {
                width = window.Width;
                height = window.Height;
            }
            else
            {
                width = this.VideoWidth;
                height = this.VideoHeight;
            }
        }

        /// <summary>
        /// The part of the video shown: 1/zoom of it around the centre, cropped further to the
        /// surface's aspect ratio when filling.
        /// </summary>
        public void SourceRectangle(out double x, out double y, out double width, out double height)
        {
            width = this.VideoWidth / this.ZoomLevel;
            height = this.VideoHeight / this.ZoomLevel;

            if (this.FillMode == FillMode.UniformToFill)
            {
                this.SurfaceSize(out var surfaceWidth, out var surfaceHeight);
                var surfaceAspect = surfaceWidth / surfaceHeight;

                if (width / height > surfaceAspect)
                {
                    width = height * surfaceAspect;
                }
                else
                {
                    height = width / surfaceAspect;
                }
            }

            x = ((0.5 + this.CenterX) * this.VideoWidth) - (width / 2);
            y = ((0.5 + this.CenterY) * this.VideoHeight) - (height / 2);
        }

        /// <summary>
        /// Where the shown part lands on the surface: stretched (None), fitted and centred
        /// (Uniform) or covering it (UniformToFill).
        /// </summary>
        public void DestinationRectangle(out double x, out double y, out double width, out double height)
        {
            this.SurfaceSize(out var surfaceWidth, out var surfaceHeight);
            this.SourceRectangle(out _, out _, out var sourceWidth, out var sourceHeight);

            if (this.FillMode == FillMode.Uniform)
            {
                var scale = Math.Min(surfaceWidth / sourceWidth, surfaceHeight / sourceHeight);
                width = sourceWidth * scale;
                height = sourceHeight * scale;
            }
            else
            {
                width = surfaceWidth;
                height = surfaceHeight;
            }

            x = (surfaceWidth - width) / 2;
            y = (surfaceHeight - height) / 2;
        }

        public void ImageCoords(double surfaceX, double surfaceY, out double videoX, out double videoY)
        {
            this.SourceRectangle(out var sourceX, out var sourceY, out var sourceWidth, out var sourceHeight);
            this.DestinationRectangle(out var destinationX, out var destinationY, out var destinationWidth, out var destinationHeight);
            videoX = sourceX + ((surfaceX - destinationX) * sourceWidth / destinationWidth);
            videoY = sourceY + ((surfaceY - destinationY) * sourceHeight / destinationHeight);
        }
    }

    private sealed class Window
    {
        public IntPtr Parent;
        public bool Visible;
        public bool HasStream;
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }

    private sealed class DewarpState
    {
        public double Pan;
        public double Tilt;
        public double FieldOfView = 90;
        public double EffectLevel = 1;
        public int TiltOrientation = 1;
    }

    private sealed class RedactionState
    {
        public int BackgroundMaskingEffect;
        public float Opacity = 1;
        public int LastBoxId;
        public readonly Dictionary<int, BoundingBox> Boxes = new Dictionary<int, BoundingBox>();
    }

    private sealed class BoundingBox
    {
        public int MaskingEffect;
        public bool HasEndPoint;
        public bool Interpolate;
        public readonly SortedDictionary<long, float[]> KeyFrames = new SortedDictionary<long, float[]>();
    }
}
