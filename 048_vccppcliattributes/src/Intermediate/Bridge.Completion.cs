using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace MediaEngine_Intermediate_DirectShow
{
    /// <summary>
    /// A graph event: DirectShow event code and its two parameters.
    /// </summary>
    public delegate void GraphEventDelegate(Int32 evCode, Int32 param1, Int32 param2);

    public unsafe partial class DirectShowBridge
    {
        /// <summary>
        /// Creates the native graph manager; its events reach the callback when pumped.
        /// </summary>
        public DirectShowBridge(GraphEventDelegate graphEventCallback)
        {
            m_externalGraphEventCallback = graphEventCallback;
            m_internalGraphEventCallback = GraphEventCallback;
            m_pGraphManager = Module1.Q_DirectShowGraphManager_Create(new NativeGraphEventCallback(m_internalGraphEventCallback));
        }

        /// <summary>
        /// Builds the graph for the configuration onto the render surface; false with the reason in
        /// GetLastError when it can't.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Open(Telvonex.MediaEngine.Streaming.StreamConfiguration configuration, IntPtr renderSurface)
        {
            var renderer = configuration.RendererConfiguration;
            var ret = Module1.Q_DirectShowGraphManager_Open(
                m_pGraphManager,
                configuration.SourceFilterConfiguration.Source,
                renderSurface,
                configuration.RenderAudio,
                (configuration.InitialUtcPosition?.ToUniversalTime().Ticks) ?? configuration.InitialPosition.Ticks,
                configuration.InitialPlaybackRate,
                renderer.InitialFillMode,
                (int)GetVideoTransformUsage(configuration.VideoTransformConfiguration));

            if (ret && renderer.InitialPtzState != null)
            {
                SetDigitalZoomState(renderer.InitialPtzState);
            }

            GC.KeepAlive(this);
            return ret;
        }

        public DirectShowErrorInfo GetLastError()
        {
            var info = new DirectShowErrorInfo
            {
                Message = Module1.Q_DirectShowGraphManager_GetLastErrorMessage(m_pGraphManager),
                HResult = Module1.Q_DirectShowGraphManager_GetLastErrorHResult(m_pGraphManager),
                Category = Module1.Q_DirectShowGraphManager_GetLastErrorCategory(m_pGraphManager),
            };

            GC.KeepAlive(this);
            return info;
        }

        /// <summary>
        /// A point of the render surface to the pixel of the video shown there.
        /// </summary>
        public Point GetImageCoords(Point surfacePoint)
        {
            double x, y;
            Module1.Q_DirectShowGraphManager_GetImageCoords(m_pGraphManager, surfacePoint.X, surfacePoint.Y, &x, &y);
            GC.KeepAlive(this);
            return new Point(x, y);
        }

        public Rect GetSourceRectangle()
        {
            double x, y, width, height;
            Module1.Q_DirectShowGraphManager_GetSourceRectangle(m_pGraphManager, &x, &y, &width, &height);
            GC.KeepAlive(this);
            return new Rect(x, y, width, height);
        }

        public Rect GetDestinationRectangle()
        {
            double x, y, width, height;
            Module1.Q_DirectShowGraphManager_GetDestinationRectangle(m_pGraphManager, &x, &y, &width, &height);
            GC.KeepAlive(this);
            return new Rect(x, y, width, height);
        }

        public Size GetDecodedVideoSize()
        {
            double width, height;
            Module1.Q_DirectShowGraphManager_GetDecodedVideoSize(m_pGraphManager, &width, &height);
            GC.KeepAlive(this);
            return new Size(width, height);
        }

        public Size GetRenderedVideoSize()
        {
            double width, height;
            Module1.Q_DirectShowGraphManager_GetRenderedVideoSize(m_pGraphManager, &width, &height);
            GC.KeepAlive(this);
            return new Size(width, height);
        }

        public Telvonex.MediaEngine.Streaming.Data.DigitalPtzState GetDigitalZoomState()
        {
            double centerX, centerY, zoomLevel;
            Module1.Q_DirectShowGraphManager_GetDigitalZoomState(m_pGraphManager, &centerX, &centerY, &zoomLevel);
            GC.KeepAlive(this);
            return new Telvonex.MediaEngine.Streaming.Data.DigitalPtzState(new Point(centerX, centerY), zoomLevel);
        }

        public void SetDigitalZoomState(Telvonex.MediaEngine.Streaming.Data.DigitalPtzState state)
        {
            Module1.Q_DirectShowGraphManager_SetDigitalZoomState(m_pGraphManager, state.CenterOffset.X, state.CenterOffset.Y, state.ZoomLevel);
            GC.KeepAlive(this);
        }

        public void SetCenterPoint(double x, double y)
        {
            Module1.Q_DirectShowGraphManager_SetCenterPoint(m_pGraphManager, x, y);
            GC.KeepAlive(this);
        }
    }

    public unsafe partial class DewarpPtzControlProxyBridge
    {
        /// <summary>
        /// The pan and tilt (degrees) that look at a pixel of the dewarped video.
        /// </summary>
        public void MapPoint(double x, double y, out double pan, out double tilt)
        {
            double mappedPan, mappedTilt;
            Module1.Q_DewarpPtzControlProxy_MapPoint(m_pDewarpPtzControl, x, y, &mappedPan, &mappedTilt);
            pan = mappedPan;
            tilt = mappedTilt;
            GC.KeepAlive(this);
        }
    }

    public unsafe partial class RedactionControlProxyBridge
    {
        /// <summary>
        /// The box's position and size at the time stamp (UTC ticks), replacing one there.
        /// </summary>
        public void AddOrReplaceKeyFrame(int boundingBoxId, long timeStamp, float positionX, float positionY, float sizeX, float sizeY)
        {
            Module1.Q_RedactionControlProxy_AddOrReplaceKeyFrame(m_pRedactionControl, boundingBoxId, timeStamp, positionX, positionY, sizeX, sizeY);
            GC.KeepAlive(this);
        }
    }
}

namespace MediaEngine_Intermediate_DisplayAdapterInformation
{
    public unsafe partial class DisplayAdapterInformationProvider
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsUsingBasicRenderDriver()
        {
            lock (syncRoot)
            {
                var ret = Module1.Q_D3DInformationProvider_IsUsingBasicRenderDriver(m_provider);
                GC.KeepAlive(this);
                return ret;
            }
        }

        public List<DisplayAdapterInformation> GetDisplayAdapterInformation()
        {
            lock (syncRoot)
            {
                var adapters = new List<DisplayAdapterInformation>();
                var count = Module1.Q_D3DInformationProvider_GetAdapterCount(m_provider);

                for (var index = 0; index < count; index++)
                {
                    uint deviceId, deviceIndex;
                    char* description;
                    Module1.Q_D3DInformationProvider_GetAdapter(m_provider, index, &deviceId, &deviceIndex, &description);
                    adapters.Add(new DisplayAdapterInformation(deviceId, deviceIndex, new string(description)));
                    Module1.SysFreeString(description);
                }

                GC.KeepAlive(this);
                return adapters;
            }
        }
    }
}

namespace MediaEngine_Intermediate_WindowHandling
{
    public unsafe partial class RenderSurfaceInterface
    {
        /// <summary>
        /// Render surfaces are child windows of the parent, cleared to the background colour.
        /// </summary>
        public RenderSurfaceInterface(IntPtr parent, SolidColorBrush background)
        {
            m_pRenderSurfaceHandler = Module1.Q_RenderSurfaceHandler_Create(parent, ToColorRef(background));
        }

        private void FinalizeHandler()
        {
            if (m_pRenderSurfaceHandler != null)
            {
                Module1.Q_RenderSurfaceHandler_Destroy(m_pRenderSurfaceHandler);
                m_pRenderSurfaceHandler = null;
            }
        }

        internal static uint ToColorRef(SolidColorBrush brush)
        {
            var color = brush.Color;
            return (uint)(color.R | (color.G << 8) | (color.B << 16));
        }
    }

    public unsafe partial class RenderWindowInterface
    {
        /// <summary>
        /// Render windows are owned by the owner window, cleared to the background colour.
        /// </summary>
        public RenderWindowInterface(IntPtr owner, SolidColorBrush background)
        {
            m_pRenderWindowHandler = Module1.Q_RenderWindowHandler_Create(owner, RenderSurfaceInterface.ToColorRef(background));
        }

        private void FinalizeHandler()
        {
            if (m_pRenderWindowHandler != null)
            {
                Module1.Q_RenderWindowHandler_Destroy(m_pRenderWindowHandler);
                m_pRenderWindowHandler = null;
            }
        }
    }
}

namespace MediaEngine_Intermediate_Utility
{
    public unsafe partial class Win32Utility
    {
        /// <summary>
        /// The client area size of the window; false when the handle is no window.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetClientSurfaceSize(System.IntPtr hwnd, ref Size size)
        {
            int width, height;

            if (Module1.GetClientSize((HWND__*)hwnd.ToPointer(), &width, &height) == 0)
            {
                return false;
            }

            size = new Size(width, height);
            return true;
        }
    }
}
