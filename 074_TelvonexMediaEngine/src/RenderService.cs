/*
 * Owns the native child video windows inside one WPF window and the native video element attached
 * to each. Each pair is keyed by a RenderSurfaceID made from the child window's handle. Callers
 * create a surface, open a stream on it to get a StreamController, move, show or hide it, and
 * finally remove it; every per-surface call looks the ID up in the shared dictionary. The service
 * also listens to each element's state and close events, so the window layer knows whether a
 * surface currently shows a stream. Dispose tears down every remaining surface and then the window
 * interface.
 */
using TelvonexVideoElement = LantaRia.TelvonexVideoElement;
using VideoElementException = LantaRia.QuaraVel;

using System;
using System.Linq;
using System.Threading.Tasks;

using System.Collections.Concurrent;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Interop;

using WindowHandlerInterface;

namespace Telvonex.MediaEngine
{
    public class RenderService : IRenderService
    {
        /// <summary>
        /// The window must already have a native handle, because WindowInteropHelper.Handle is zero
        /// before one exists. The window's content is replaced by an empty canvas with the same
        /// background, and the video windows are created as children of that handle.
        /// </summary>
        public RenderService(Window renderWindow, SolidColorBrush videoWindowBackground)
        {
            var wih = new WindowInteropHelper(renderWindow);
            renderWindowInterface = new RenderWindowInterface(wih.Handle, videoWindowBackground);
            surfaceDataCollection = new ConcurrentDictionary<RenderSurfaceID, RenderSurfaceData>();

            var mainCanvas = new Canvas
            {
                Background = renderWindow.Background
            };
            renderWindow.Content = mainCanvas;
        }

        /// <summary>
        /// Finalizer fallback; video elements and windows are only released through Dispose.
        /// </summary>
        ~RenderService()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        public RenderSurfaceID CreateRenderSurface(Point position, Size size, SolidColorBrush borderColor)
        {
            var x = (int)position.X;
            var y = (int)position.Y;
            var w = (int)size.Width;
            var h = (int)size.Height;

            // Adjust element size to be rounded upwards in directions
            // containing decimals
            double remainderX = position.X - x;
            double remainderY = position.Y - y;
            // Example: X = 10.5 and Width = 100 give x = 10 and w = 101, so the window ends at
            // 111, past the true right edge at 110.5. Only the fraction of the position is
            // checked; a fractional width on its own is truncated.
            if (remainderX > 0)
                ++w;
            if (remainderY > 0)
                ++h;

            IntPtr videoWindow = renderWindowInterface.CreateVideoWindow(x, y, w, h);
            // The child window's handle value doubles as the surface ID, so IDs are distinct for
            // as long as their windows exist.
            RenderSurfaceID id = (RenderSurfaceID)videoWindow.ToInt32();

            TelvonexVideoElement videoElement = new TelvonexVideoElement(videoWindow, borderColor);
            // These handlers mark the surface as having a stream when it pauses and as empty when
            // the stream closes; RemoveRenderSurface and Dispose detach them again.
            videoElement.StateChanged += OnGraphStateChanged;
            videoElement.StreamClosed += OnStreamClosed;

            RenderSurfaceData renderSurfaceData = new RenderSurfaceData(videoWindow, videoElement);

            // IDictionary.Add throws ArgumentException if the ID is already present.
            surfaceDataCollection.Add(id, renderSurfaceData);

            return id;
        }

        public bool ChangeRenderSurface(RenderSurfaceID id, Point newPosition, Size newSize)
        {
            // The indexer throws KeyNotFoundException for an unknown or already removed ID; the
            // other per-surface methods look the ID up the same way.
            RenderSurfaceData renderSurfaceData = surfaceDataCollection[id];

            renderWindowInterface.SetClientRectangle(renderSurfaceData.VideoWindow, newPosition, newSize);

            // Asked only after SetClientRectangle has resized the window; the element's own result
            // is returned as is.
            return renderSurfaceData.VideoElement.UpdateRenderPosition();
        }


        public async Task<IStreamController> OpenStreamAsync(RenderSurfaceID id, StreamConfiguration configuration)
        {
            TelvonexVideoElement videoElement = surfaceDataCollection[id].VideoElement;
            // Settings are copied onto the element before BeginOpen starts.
            AssignStreamConfiguration(videoElement, configuration);

            try
            {
                // FromAsync turns the element's Begin/End pair into a Task, so an exception from
                // EndOpen surfaces at this await.
                await Task.Factory.FromAsync(
                    (sourceArg, callback, obj) => videoElement.BeginOpen(sourceArg, callback, null),
                    videoElement.EndOpen,
                    configuration.Source,
                    null);

                // surface may have been removed before the value from the first await was returned
                if (!surfaceDataCollection.ContainsKey(id)) { return null; }

                // The controller reuses the same element, so both this service and the controller
                // hold handlers on it.
                return new StreamController(videoElement, id, configuration);
            }
            catch (VideoElementException ex)
            {
                // Errors from the native element are always rethrown as this library's
                // QuaraVel.
                throw new Telvonex.MediaEngine.QuaraVel(ex);
            }
            catch (AggregateException ex)
            {
                // Flatten unwraps nested aggregates, so the first native exception is found at any
                // depth. For example, an aggregate holding a timeout and a native error yields the
                // native error.
                var avEx = ex.Flatten()
                    .InnerExceptions
                    .FirstOrDefault(e => e is VideoElementException)
                    as VideoElementException;

                // With no native exception inside, the original aggregate is rethrown unchanged.
                if (null == avEx) { throw; }

                throw new Telvonex.MediaEngine.QuaraVel(avEx);
            }
        }

        public bool RemoveRenderSurface(RenderSurfaceID id)
        {
            RenderSurfaceData renderSurfaceData = surfaceDataCollection[id];

            // The entry leaves the dictionary before the element is disposed and its window is
            // closed.
            surfaceDataCollection.Remove(id);

            renderSurfaceData.VideoElement.StateChanged -= OnGraphStateChanged;
            renderSurfaceData.VideoElement.StreamClosed -= OnStreamClosed;
            renderSurfaceData.VideoElement.Dispose();
            renderWindowInterface.CloseChild(renderSurfaceData.VideoWindow);

            // Always true; an unknown ID throws at the lookup instead of returning false.
            return true;
        }

        public bool GetSurfaceVisibility(RenderSurfaceID id)
        {
            var renderSurfaceData = surfaceDataCollection[id];
            return renderSurfaceData.IsVisible;
        }

        public void SetSurfaceVisibility(RenderSurfaceID id, bool value)
        {
            var renderSurfaceData = surfaceDataCollection[id];
            // If the visibility is unchanged, the method returns early, so show and hide are not
            // sent twice.
            if (renderSurfaceData.IsVisible == value) { return; }

            renderSurfaceData.IsVisible = value;

            if (value)
            {
                renderWindowInterface.ShowChildWindow(renderSurfaceData.VideoWindow);

                // Check if stream play state is Paused, and voilà, force a
                // repaint to take the new window visibility parameters into
                // account
                if (renderSurfaceData.VideoElement.State == LantaRia.VideoPlayerState.Paused)
                {
                    renderSurfaceData.VideoElement.RepaintVideo();
                }
            }
            else
            {
                renderWindowInterface.HideChildWindow(renderSurfaceData.VideoWindow);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Teardown runs once and only on the Dispose() path. The flag is set on every path,
            // including the finalizer.
            if (!disposed && disposing)
            {
                // ToList takes a snapshot, so entries can be removed while the loop runs.
                foreach (var entry in surfaceDataCollection.ToList())
                {
                    entry.Value.VideoElement.StateChanged -= OnGraphStateChanged;
                    entry.Value.VideoElement.StreamClosed -= OnStreamClosed;
                    entry.Value.VideoElement.Dispose();
                    renderWindowInterface.CloseChild(entry.Value.VideoWindow);
                    // This Remove overload takes the whole key/value pair and removes the entry
                    // only if both the key and the value still match.
                    surfaceDataCollection.Remove(entry);
                }

                // The window interface is disposed last, after every child window it created has
                // been closed.
                renderWindowInterface.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// Searches all surfaces one by one and compares each element by reference. If the element
        /// is no longer registered, for example after its surface was removed, it throws
        /// VideoElementInstanceNotFoundException.
        /// </summary>
        private RenderSurfaceData FindRenderSurfaceData(TelvonexVideoElement videoElement)
        {
            foreach (KeyValuePair<RenderSurfaceID, RenderSurfaceData> pair in surfaceDataCollection)
            {
                if (pair.Value.VideoElement == videoElement)
                {
                    return pair.Value;
                }
            }

            throw new VideoElementInstanceNotFoundException("Trying to access a video element which was removed from the render service.");
        }

        private void AssignStreamConfiguration(TelvonexVideoElement videoElement, StreamConfiguration configuration)
        {
            videoElement.TelvonexH264QualityMode = configuration.TelvonexH264QualityMode;
            videoElement.DewarpOutputHeight = configuration.DewarpOutputHeight;
            videoElement.RenderAudio = configuration.RenderAudio;
            videoElement.UseDewarpingTransform = configuration.UseDewarpingTransform;
            videoElement.ActiveHardwareDecodingMode = configuration.ActiveHardwareDecodingMode;
            // Copies the adapter into the native library's type. DecoderDeviceInformation is never
            // null here, because StreamConfiguration substitutes a placeholder.
            videoElement.DecodingAdapter = new TelvonexDXAdapterInfoLib.DisplayAdapterInformation(
                configuration.DecoderDeviceInformation.DeviceId,
                configuration.DecoderDeviceInformation.DeviceIndex,
                configuration.DecoderDeviceInformation.DeviceDescription);
            videoElement.CameraName = configuration.CameraName;
        }

        void OnGraphStateChanged(object sender, EventArgs args)
        {
            // Only Paused marks the surface as having a stream; other states leave the flag as it
            // is.
            var stateChangeArgs = args as LantaRia.GraphStateChangedEventArgs;
            if (stateChangeArgs.State == LantaRia.VideoPlayerState.Paused)
            {
                IntPtr videoWindow = FindRenderSurfaceData(sender as TelvonexVideoElement).VideoWindow;
                renderWindowInterface.SetHasStream(videoWindow, true);
            }
        }

        void OnStreamClosed(object sender, EventArgs args)
        {
            // Clears the has-stream flag set on Paused for the surface whose element raised the
            // event.
            IntPtr videoWindow = FindRenderSurfaceData(sender as TelvonexVideoElement).VideoWindow;
            renderWindowInterface.SetHasStream(videoWindow, false);
        }

        /// <summary>
        /// Native window layer that creates, sizes, shows, hides and closes the child video
        /// windows.
        /// </summary>
        readonly WindowHandlerInterface.RenderWindowInterface renderWindowInterface;
        readonly System.Collections.Generic.IDictionary<RenderSurfaceID, RenderSurfaceData> surfaceDataCollection;
        bool disposed = false;
    }
}
