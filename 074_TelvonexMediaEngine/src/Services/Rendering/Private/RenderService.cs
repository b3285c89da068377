/*
 * Manages the child render surfaces inside one native render window. It creates each surface's
 * child window through RenderSurfaceInterface and keeps the surfaces in a concurrent dictionary
 * keyed by the RenderSurfaceId each surface reports. Geometry, visibility, stream opening and
 * removal are looked up by that id and sent to the matching surface. An unknown id makes these
 * calls return quietly, or makes OpenStreamAsync log an error and return null. Dispose disposes
 * every tracked surface first and then the window interface.
 */
namespace Telvonex.MediaEngine.Services.Rendering.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Versioning;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.Utility;

    using MediaEngine_Intermediate_WindowHandling;

    using Log = Telvonex.Core.Logging.Log;

    [SupportedOSPlatform("windows")]
    internal class RenderService : IRenderService
    {
        /// <summary>
        /// Wraps the parent render window and creates the child windows that back each surface.
        /// </summary>
        private readonly RenderSurfaceInterface renderSurfaceInterface;

        /// <summary>
        /// Surfaces by id; concurrent so lookups and removals from different threads share one map.
        /// </summary>
        private readonly IDictionary<RenderSurfaceId, RenderSurface> renderSurfaceCollection;

        /// <summary>
        /// Kept so streams opened without their own clear color fall back to the window background.
        /// </summary>
        private readonly SolidColorBrush renderWindowBackgroundColor;

        private bool disposed;

        public RenderService(
            RenderWindowId renderWindow, SolidColorBrush renderWindowBackgroundColor)
        {
            Parameter.RequiresNotNull(renderWindowBackgroundColor, nameof(renderWindowBackgroundColor));

            this.renderWindowBackgroundColor = renderWindowBackgroundColor;

            // The window id is turned into its int value, then into a native handle.
            this.renderSurfaceInterface = new RenderSurfaceInterface(
                (IntPtr)(int)renderWindow, renderWindowBackgroundColor);

            this.renderSurfaceCollection = new ConcurrentDictionary<RenderSurfaceId, RenderSurface>();
        }

        public void Dispose()
        {
            if (!this.disposed)
            {
                // Iterates over a snapshot list so each entry can be removed from the dictionary
                // inside the loop.
                foreach (var item in this.renderSurfaceCollection.ToList())
                {
                    item.Value.Dispose();
                    this.renderSurfaceCollection.Remove(item);
                }

                // Disposed only after every surface it created has been disposed and removed.
                this.renderSurfaceInterface.Dispose();
            }

            this.disposed = true;
            GC.SuppressFinalize(this);
        }

        public RenderSurfaceId CreateRenderSurface(Point position, Size size)
        {
            var renderSurface = new RenderSurface(this.CreateChildWindow(position, size));

            var key = renderSurface.ID;
            // Add throws if a surface with the same id is already tracked.
            this.renderSurfaceCollection.Add(key, renderSurface);
            return key;
        }

        public void SetRenderSurfaceGeometry(RenderSurfaceId id, Point newPosition, Size newSize)
        {
            Parameter.RequiresNotNull(id, nameof(id));

            if (!this.renderSurfaceCollection.TryGetValue(id, out var renderSurface))
            {
                return;
            }

            // The native window is resized first, so the stream runtime reads the new geometry
            // when told to update.
            RenderSurfaceInterface.SetClientRectangle(renderSurface.WindowHandle, newPosition, newSize);
            renderSurface.StreamRuntimeControl.UpdateRenderSurfaceGeometry();
        }

        public async Task<IStreamController> OpenStreamAsync(
            RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(id, nameof(id));
            Parameter.RequiresNotNull(configuration, nameof(configuration));

            // Mutates the caller's configuration, so the default color stays set on it after the
            // call.
            if (configuration.RendererConfiguration.ClearColor == null)
            {
                configuration.RendererConfiguration.ClearColor = this.renderWindowBackgroundColor;
            }

            RenderSurface renderSurface;
            if (!this.renderSurfaceCollection.TryGetValue(id, out renderSurface))
            {
                Log.Error(Txt.Invariant(
                    $"Failed to open stream. ",
                    $"{nameof(this.renderSurfaceCollection)} did not contain the provided key"));

                return null;
            }

            try
            {
                ct.ThrowIfCancellationRequested();
                // Bridges the surface's Begin/End open pair into a Task; the cancellation token is
                // passed where the state object would go, and ConfigureAwait(true) resumes on the
                // caller's context.
                var streamControl = await Task.Factory.FromAsync(
                        (configArgs, callback, obj) =>
                            renderSurface.BeginOpen(configArgs, callback, ct), renderSurface.EndOpen, configuration, null)
                    .ConfigureAwait(true);

                // A cancellation requested while the open was running is only noticed here, after
                // it finished, and no controller is returned.
                ct.ThrowIfCancellationRequested();
                return new StreamController(streamControl, id, configuration);
            }
            catch (AggregateException e)
            {
                Log.Warn("Aggregate exception occured when opening stream.");
                // Nested aggregates are flattened so a MediaStreamException at any depth is found;
                // only the first one is used.
                var openStreamException = e.Flatten().InnerExceptions.FirstOrDefault(ex => ex is MediaStreamException);
                if (openStreamException == null)
                {
                    // Without a MediaStreamException the original aggregate exception propagates
                    // unchanged.
                    throw;
                }

                openStreamException.Rethrow();
                return null;
            }
        }

        public void RemoveRenderSurface(RenderSurfaceId id)
        {
            Parameter.RequiresNotNull(id, nameof(id));

            if (!this.renderSurfaceCollection.TryGetValue(id, out var renderSurface))
            {
                return;
            }

            // Removed from the map before disposal so no other lookup can reach a surface being
            // torn down.
            this.renderSurfaceCollection.Remove(id);
            renderSurface.Dispose();
        }

        public bool IsSurfaceVisible(RenderSurfaceId id)
        {
            Parameter.RequiresNotNull(id, nameof(id));

            return 
                this.renderSurfaceCollection.TryGetValue(id, out var renderSurface) &&
                renderSurface.IsVisible;
        }

        public void SetSurfaceVisibility(RenderSurfaceId id, bool value)
        {
            Parameter.RequiresNotNull(id, nameof(id));

            RenderSurface renderSurface;
            if (!this.renderSurfaceCollection.TryGetValue(id, out renderSurface))
            {
                return;
            }

            // Asking for the state the surface is already in does nothing.
            if (renderSurface.IsVisible == value)
            {
                return;
            }

            if (value)
            {
                RenderSurfaceInterface.ShowWindow(renderSurface.WindowHandle);

                // A paused graph delivers no new frames, so the video is repainted explicitly once
                // the window is shown again.
                if (renderSurface.StreamRuntimeControl.GraphState == FilterGraphState.Paused)
                {
                    renderSurface.StreamRuntimeControl.RepaintVideo();
                }
            }
            else
            {
                RenderSurfaceInterface.HideWindow(renderSurface.WindowHandle);
            }
        }

        /// <summary>
        /// Position and size are truncated to whole pixels; a positive fractional origin widens the
        /// window by one pixel so the right or bottom edge is still covered. Example: X 10.5, width
        /// 100 gives x 10, width 101, reaching 111 instead of 110. A negative X such as -2.5
        /// truncates to -2 with fraction -0.5, so width is not widened.
        /// </summary>
        private IntPtr CreateChildWindow(Point position, Size size)
        {
            int x = (int)position.X;
            int y = (int)position.Y;
            int width = (int)size.Width;
            int height = (int)size.Height;

            var xFract = position.X - x;
            var yFract = position.Y - y;

            if (xFract > 0)
            {
                width++;
            }

            if (yFract > 0)
            {
                height++;
            }

            return this.renderSurfaceInterface.CreateChildWindow(x, y, width, height);
        }
    }
}
