/*
 * Binds one native window handle to a MediaStream that renders into it, and exposes opening that
 * stream as a Begin/End pair. BeginOpen takes a monitor lock and keeps it held when it succeeds,
 * and EndOpen releases it in a finally. So each successful BeginOpen needs a matching EndOpen on
 * the same thread, because Monitor locks belong to the thread that took them. Geometry updates and
 * disposal are forwarded to the stream.
 */
using System;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Services.DisplayAdapter;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Private;
using MediaEngine_Intermediate_DirectShow;
using MediaEngine_Intermediate_Utility;

namespace Telvonex.MediaEngine.Streaming
{
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    internal class RenderSurface : IDisposable
    {
        private readonly MediaStream mediaStream;
        private readonly object sync = new object();

        public RenderSurface(IntPtr hwnd){
            Parameter.Requires(hwnd != IntPtr.Zero);
            WindowHandle = hwnd;
            // IntPtr.ToInt32 throws OverflowException in a 64-bit process when the handle value
            // does not fit in 32 bits.
            ID = (RenderSurfaceId) WindowHandle.ToInt32();
            mediaStream = new MediaStream(WindowHandle);
        }

        public IStreamRuntimeControl StreamRuntimeControl => mediaStream;

        public RenderSurfaceId ID { get; }
        public IntPtr WindowHandle { get; }

        public bool IsVisible => Win32Utility.IsWindowVisible(WindowHandle);
        /// <summary>
        /// This is null until BeginOpen has stored a configuration.
        /// </summary>
        public DisplayAdapterInformation DecoderDeviceInformation => StreamConfiguration?.DecoderConfiguration.DecoderDeviceInformation;

        public StreamConfiguration StreamConfiguration { get; private set; }

        public IAsyncResult BeginOpen(StreamConfiguration streamConfiguration, AsyncCallback callback, CancellationToken ct){
            // On success the lock is deliberately left held here, and EndOpen releases it, so a
            // second open on the same surface waits until the first has ended.
            Monitor.Enter(sync);
            try {
                ct.ThrowIfCancellationRequested();

                // The configuration is recorded before the stream open starts, even if that start
                // then throws.
                StreamConfiguration = streamConfiguration;

                return mediaStream.BeginOpen(streamConfiguration, callback);
            }
            catch {
                // The lock is released only on failure, because no EndOpen follows a BeginOpen
                // that threw.
                Monitor.Exit(sync);
                throw;
            }
        }

        public IStreamRuntimeControl EndOpen(IAsyncResult ar){
            try {
                Log.Debug("EndOpen called");

                // The finally releases the lock taken in BeginOpen, whether this call returns or
                // throws.
                AsyncDispatcher.EndWorkItem(ar);

                return mediaStream;
            }
            finally {
                Monitor.Exit(sync);
            }
        }

        public void UpdateRenderSurfaceGeometry()
        {
            mediaStream.UpdateRenderSurfaceGeometry();
        }

        public void Dispose()
        {
            mediaStream.Dispose();
        }
    }
}
