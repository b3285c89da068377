/*
 * Keeps, for each WPF Window, one render window built by an injected factory, plus the ids of the
 * video surfaces attached to it. AttachRenderWindow builds a geometry service, calls Show to
 * obtain the render service and stores both in a live map. Videos attach through the window that
 * holds their placeholder, and later id-based calls find the entry by scanning the live map and
 * then a parked map. Detaching a window that still has surfaces calls PrepareClose and parks it;
 * it is closed and disposed once its last surface detaches. Every map access happens under a lock
 * on renderWindowsData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.MediaEngine.UI.Private
{
    [SupportedOSPlatform("windows7.0")]
    [SingleInstance]
    class RenderWindowService : IRenderWindowService
    {
        /// <summary>
        /// Used only by OpenStreamAsync, to run the stream opening on the UI thread.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Factory called once per successful AttachRenderWindow.
        /// </summary>
        private readonly Func<RenderWindowGeometryParameters, IRenderWindowGeometryService> provider;
        /// <summary>
        /// Live entries, keyed by primary window; this instance is also the lock object for every
        /// method here.
        /// </summary>
        private readonly IDictionary<Window, RenderWindowData> renderWindowsData = new Dictionary<Window, RenderWindowData>();
        /// <summary>
        /// Parked entries: detached from their owner but still holding surfaces. PrepareClose has
        /// already run on them, and they wait for their last DetachVideo.
        /// </summary>
        private readonly IDictionary<Window, RenderWindowData> delayedRenderWindowsData = new Dictionary<Window, RenderWindowData>();

        public RenderWindowService(IDispatcherService dispatcherService, Func<RenderWindowGeometryParameters, IRenderWindowGeometryService> provider)
        {
            this.dispatcherService = dispatcherService;
            this.provider = provider;
        }

        /// <summary>
        /// Checks the live map only, so a parked window reports false and its owner can be attached
        /// again.
        /// </summary>
        public bool IsRenderWindowAttached(Window window)
        {
            lock (renderWindowsData)
            {
                return renderWindowsData.ContainsKey(window);
            }
        }

        /// <summary>
        /// A duplicate owner is logged and asserted, and the existing entry is kept. The provider
        /// and Show run before Add, so if either throws, nothing is stored.
        /// </summary>
        public void AttachRenderWindow(RenderWindowGeometryParameters parameters)
        {
            lock (renderWindowsData)
            {
                if (renderWindowsData.ContainsKey(parameters.PrimaryWindow))
                {
                    Log.Fatal("A render window is already attached to the window {0}", parameters.PrimaryWindow);
                    Asserter.Requires(false, "A render window is already attached to the window");
                    return;
                }

                var renderWindowGeometryService = provider(parameters);
                var renderService = renderWindowGeometryService.Show();

                var renderWindowData = new RenderWindowData(parameters.PrimaryWindow, renderService, renderWindowGeometryService);
                renderWindowsData.Add(parameters.PrimaryWindow, renderWindowData);
            }
        }

        /// <summary>
        /// The owner is taken out of whichever map holds it. If it has no surfaces it is closed and
        /// disposed now; otherwise it is parked under the same owner key.
        /// </summary>
        public void DetachRenderWindow(Window owner)
        {
            lock (renderWindowsData)
            {
                RenderWindowData renderWindowData;
                var delayed = false;
                // The live map is checked first, so a window re-attached while parked is closed;
                // otherwise a second call for a parked owner finishes its close.
                if (renderWindowsData.ContainsKey(owner))
                {
                    renderWindowData = renderWindowsData[owner];
                    renderWindowsData.Remove(owner);
                }
                else if (delayedRenderWindowsData.ContainsKey(owner))
                {
                    renderWindowData = delayedRenderWindowsData[owner];
                    delayedRenderWindowsData.Remove(owner);
                    delayed = true;
                }
                else
                {
                    Log.Fatal("RenderWindow data does not exist: {0}", owner);
                    Asserter.Requires(false, "RenderWindow data does not exist");
                    return;
                }

                // When no surfaces remain, nothing can later trigger the close through
                // DetachVideo, so the window is closed immediately.
                if (!renderWindowData.RenderSurfaceIds.Any())
                {
                    // PrepareClose runs only when the entry leaves the live map; a parked entry
                    // already had it when it was parked.
                    if (!delayed)
                    {
                        renderWindowData.RenderWindowGeometryService.PrepareClose();
                    }
                    // Close comes before Dispose, here and in DetachVideo.
                    renderWindowData.RenderWindowGeometryService.Close();
                    renderWindowData.RenderWindowGeometryService.Dispose();
                }
                else
                {
                    if (!delayed)
                    {
                        renderWindowData.RenderWindowGeometryService.PrepareClose();
                    }
                    delayedRenderWindowsData.Add(owner, renderWindowData);
                }
            }
        }

        /// <summary>
        /// Unknown or parked owners are ignored silently.
        /// </summary>
        public void ForceZorder(Window owner)
        {
            lock (renderWindowsData)
            {
                if (!renderWindowsData.ContainsKey(owner))
                    return;

                renderWindowsData[owner].RenderWindowGeometryService.ForceZorder();
            }
        }

        /// <summary>
        /// The owner is resolved with Window.GetWindow. The method returns null when the
        /// placeholder is in no window, or when that window has no live render window; parked
        /// windows accept no new video.
        /// </summary>
        public RenderSurfaceId AttachVideo(FrameworkElement placeholder)
        {
            lock (renderWindowsData)
            {
                var owner = Window.GetWindow(placeholder);
                if (owner == null)
                {
                    Log.Warn("Unable to attach video: owner is null");
                    return null;
                }

                if (!renderWindowsData.ContainsKey(owner))
                {
                    Log.Error("Unable to attach video: {0}", owner);
                    return null;
                }

                var renderWindowData = renderWindowsData[owner];
                var renderSurfaceId = renderWindowData.RenderWindowGeometryService.AttachVideo(placeholder);
                // Recording the id is what lets FindRenderWindowData, and the parked-close check
                // in DetachVideo, find this entry.
                renderWindowData.RenderSurfaceIds.Add(renderSurfaceId);
                return renderSurfaceId;
            }
        }

        /// <summary>
        /// For an unknown id, FindRenderWindowData logs a warning and nothing else happens.
        /// </summary>
        public void DetachVideo(RenderSurfaceId id)
        {
            lock (renderWindowsData)
            {
                var renderWindowData = FindRenderWindowData(id);
                if (renderWindowData == null)
                    return;

                // The id leaves the list before the geometry service detaches it, so the emptiness
                // check below already sees the updated list.
                renderWindowData.RenderSurfaceIds.Remove(id);
                renderWindowData.RenderWindowGeometryService.DetachVideo(id);

                // There is no render surfaces linked to this renderWindowData; if it is delayed we can delete it
                if (!renderWindowData.RenderSurfaceIds.Any() && delayedRenderWindowsData.TryGetValue(renderWindowData.Owner, out var parked) && parked == renderWindowData)
                {
                    // Closed here rather than through DetachRenderWindow, which would take a
                    // window re-attached to the same owner; PrepareClose ran when it was parked.
                    delayedRenderWindowsData.Remove(renderWindowData.Owner);
                    // Example: a window parked with two surfaces closes only after the second
                    // DetachVideo, when the list becomes empty.
                    renderWindowData.RenderWindowGeometryService.Close();
                    renderWindowData.RenderWindowGeometryService.Dispose();
                }
            }
        }

        /// <summary>
        /// Only live owners are updated; a missing or parked owner is logged at trace level and
        /// skipped.
        /// </summary>
        public void UpdatePositionAndSize(RenderSurfaceId id, FrameworkElement placeholder, DispatcherPriority? dispatcherPriority = null)
        {
            lock (renderWindowsData)
            {
                var owner = Window.GetWindow(placeholder);
                if (owner == null || !renderWindowsData.ContainsKey(owner))
                {
                    Log.Trace("Unable to update render surface ({0}) position and size, owner does not exist", id);
                    return;
                }

                renderWindowsData[owner].RenderWindowGeometryService.UpdatePositionAndSize(id, placeholder, dispatcherPriority);
            }
        }

        /// <summary>
        /// Forwards the parameterless update to the owner's render window; does nothing unless the
        /// owner is live.
        /// </summary>
        public void UpdatePositionAndSize(Window owner)
        {
            lock (renderWindowsData)
            {
                if (!renderWindowsData.ContainsKey(owner))
                    return;

                renderWindowsData[owner].RenderWindowGeometryService.UpdatePositionAndSize();
            }
        }

        /// <summary>
        /// The entry is looked up on the calling thread, and only the call to its render service
        /// runs inside the UI-thread dispatch. If no entry is found, the lambda yields null. A null
        /// result from the dispatch itself is replaced by a completed task holding null.
        /// </summary>
        public Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct)
        {
            var data = FindRenderWindowData(id);
            return dispatcherService.DispatchOnUIThread(() =>
            {
                return data?.RenderService.OpenStreamAsync(id, configuration, ct);
            }) ?? Task.FromResult((IStreamController)null);
        }

        /// <summary>
        /// The lookup takes the lock, but the visibility call runs outside it; for an unknown id
        /// the call is skipped after a warning.
        /// </summary>
        public void SetVisibility(RenderSurfaceId id, bool visible)
        {
            FindRenderWindowData(id)?.RenderWindowGeometryService.SetVisibility(id, visible);
        }

        /// <summary>
        /// Returns false when no entry holds the id.
        /// </summary>
        public bool GetVisibility(RenderSurfaceId id)
        {
            var renderWindowData = FindRenderWindowData(id);
            return renderWindowData?.RenderWindowGeometryService.GetVisibility(id) ?? false;
        }

        /// <summary>
        /// Scans every live entry's id list, then every parked entry's. If the id is in both maps,
        /// the live entry wins. FirstOrDefault on an empty match gives a default pair whose Value
        /// is null, and null is what the null checks rely on. The lock can be re-entered from the
        /// locked callers on the same thread.
        /// </summary>
        private RenderWindowData FindRenderWindowData(RenderSurfaceId renderSurfaceId)
        {
            lock (renderWindowsData)
            {
                var renderWindowData = renderWindowsData
                    .FirstOrDefault(pair => pair.Value.RenderSurfaceIds.Any(id => id == renderSurfaceId))
                    .Value;
                if (renderWindowData == null)
                {
                    renderWindowData = delayedRenderWindowsData
                        .FirstOrDefault(pair => pair.Value.RenderSurfaceIds.Any(id => id == renderSurfaceId))
                        .Value;
                }
                if (renderWindowData == null)
                {
                    Log.Warn("Renderwindow does not exist");
                }
                return renderWindowData;
            }
        }
    }
}
