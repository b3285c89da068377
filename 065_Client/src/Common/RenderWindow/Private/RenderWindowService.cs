/*
 * Keeps one render window per WPF owner window and routes video-surface calls to the matching one.
 * AttachRenderWindow builds a geometry service through the injected factory, calls Show and stores
 * the result by owner. AttachVideo then finds the placeholder's window and records the new surface
 * id in that window's data. Detaching a render window that still holds surfaces moves its data
 * into a second map of parked windows, and DetachVideo finishes the close when the last surface
 * leaves. Lookups by surface id search both maps, and both maps are guarded by locking
 * renderWindowsData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;

namespace Client.Common.RenderWindow.Private
{
    [SingleInstance]
    internal class RenderWindowService : IRenderWindowService
    {
        private readonly Func<RenderWindowGeometryParameters, IRenderWindowGeometryService> geometryServiceProvider;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Maps each owner to its live render window. It is also the lock object for both maps.
        /// </summary>
        private readonly IDictionary<Window, RenderWindowData> renderWindowsData = new Dictionary<Window, RenderWindowData>();
        /// <summary>
        /// Holds render windows detached while surfaces remained. PrepareClose has already run for
        /// them, and they wait here for their last surface to go.
        /// </summary>
        private readonly IDictionary<Window,  RenderWindowData> delayedRenderWindowsData = new Dictionary<Window, RenderWindowData>();

        public RenderWindowService(Func<RenderWindowGeometryParameters, IRenderWindowGeometryService> geometryServiceProvider, IDispatcherService dispatcherService)
        {
            this.geometryServiceProvider = geometryServiceProvider;
            this.dispatcherService = dispatcherService;
        }

        public bool IsRenderWindowAttached(Window window)
        {
            lock (renderWindowsData)
            {
                return renderWindowsData.ContainsKey(window);
            }
        }

        /// <summary>
        /// A second attach for the same owner is logged as fatal and asserted, and the existing
        /// render window is left in place.
        /// </summary>
        public void AttachRenderWindow(RenderWindowGeometryParameters parameters)
        {
            lock (renderWindowsData)
            {
                if (renderWindowsData.ContainsKey(parameters.OwnerWindow))
                {
                    Log.Fatal("A renderwindow is already attached to the window {0}", parameters.OwnerWindow);
                    Asserter.Requires(false, "A renderwindow is already attached to the window");
                    return;
                }

                IRenderWindowGeometryService geometryService = geometryServiceProvider( parameters );
                // Show runs inside the lock, so the render window is shown and subscribed before
                // its data is visible to other calls.
                IRenderService renderService = geometryService.Show();

                RenderWindowData data = new RenderWindowData( parameters.OwnerWindow, renderService, geometryService );
                renderWindowsData.Add( parameters.OwnerWindow, data );
            }
        }

        /// <summary>
        /// Example: owner A has two surfaces. Detaching A runs PrepareClose and parks the data. The
        /// first DetachVideo leaves one surface, and the second empties the list, which closes and
        /// disposes the render window.
        /// </summary>
        public void DetachRenderWindow(Window owner)
        {
            lock (renderWindowsData)
            {
                RenderWindowData data;

                bool inDelayed = false;
                // The live map is checked first, so a window re-attached while its owner was
                // parked is the one detached.
                if (renderWindowsData.ContainsKey(owner))
                {
                    data = renderWindowsData[owner];
                    renderWindowsData.Remove( owner );
                }
                else if (delayedRenderWindowsData.ContainsKey(owner))
                {
                    data = delayedRenderWindowsData[owner];
                    delayedRenderWindowsData.Remove( owner );
                    inDelayed = true;
                }
                else
                {
                    Log.Fatal("RenderWindow data does not exist: {0}", owner);
                    Asserter.Requires( false, "RenderWindow data does not exist" );
                    return;
                }

                // When surfaces are still attached, the data is put back into the parked map.
                // PrepareClose runs only when the data comes from the live map, so it happens once
                // per render window.
                if (data.RenderSurfaceIds.Any())
                {
                    if (!inDelayed)
                    {
                        data.RenderWindowGeometryService.PrepareClose();
                    }
                    delayedRenderWindowsData.Add( owner, data );

                    return;
                }

                // When no surfaces remain, the close is finished now, skipping PrepareClose if it
                // already ran when the data was parked.
                if (!inDelayed)
                {
                    data.RenderWindowGeometryService.PrepareClose();
                }
                data.RenderWindowGeometryService.Close();
                data.RenderWindowGeometryService.Dispose();
            }
        }

        public void ForceZorder( Window owner )
        {
            lock (renderWindowsData)
            {
                if (!renderWindowsData.ContainsKey( owner ))
                {
                    return;
                }

                RenderWindowData data = renderWindowsData[owner];
                data.RenderWindowGeometryService.ForceZOrder();
            }
        }

        /// <summary>
        /// Returns null when the placeholder is in no window, or when its window has no live render
        /// window. Parked windows do not accept new surfaces.
        /// </summary>
        public RenderSurfaceId AttachVideo(FrameworkElement placeholder)
        {
            lock (renderWindowsData)
            {
                Window owner = Window.GetWindow(placeholder);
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

                RenderWindowData data = renderWindowsData[owner];
                RenderSurfaceId id = data.RenderWindowGeometryService.AttachVideo( placeholder );
                
                data.RenderSurfaceIds.Add( id );

                return id;
            }
        }

        /// <summary>
        /// FindRenderWindowData takes the lock itself. The lock below is needed only to check
        /// whether this was the last surface of a parked window.
        /// </summary>
        public void DetachVideo(RenderSurfaceId id)
        {
            RenderWindowData data = FindRenderWindowData(id);
            if (data == null)
            {
                return;
            }
            data.RenderSurfaceIds.Remove(id);
            data.RenderWindowGeometryService.DetachVideo(id);

            lock (renderWindowsData)
            {
                // The reference check confirms that the entry parked under this owner is this very
                // data before it is closed.
                if (!data.RenderSurfaceIds.Any() && delayedRenderWindowsData.TryGetValue( data.Owner, out RenderWindowData parked ) && parked == data)
                {
                    // Closed here rather than through DetachRenderWindow, which would take a window
                    // re-attached to the same owner; PrepareClose ran when it was parked.
                    delayedRenderWindowsData.Remove( data.Owner );
                    data.RenderWindowGeometryService.Close();
                    data.RenderWindowGeometryService.Dispose();
                }
            }
        }

        /// <summary>
        /// Placeholders whose window has no live render window are logged and skipped. Parked
        /// windows are not updated.
        /// </summary>
        public void UpdatePositionAndSize( RenderSurfaceId id, FrameworkElement placeholder )
        {
            lock (renderWindowsData)
            {
                Window owner = Window.GetWindow( placeholder );
                if (owner == null || renderWindowsData.ContainsKey( owner ) == false)
                {
                    Log.Info("Unable to update rendersurface ({0}) position and size, owner does not exist", id);
                    return;
                }

                RenderWindowData data = renderWindowsData[owner];
                data.RenderWindowGeometryService.UpdatePositionAndSize( id, placeholder );
            }
        }

        /// <summary>
        /// Resizes the render window of a live owner. Owners that are unknown or parked are
        /// ignored.
        /// </summary>
        public void UpdatePositionAndSize( Window owner )
        {
            lock (renderWindowsData)
            {
                if ( !renderWindowsData.ContainsKey( owner ) )
                {
                    return;
                }

                RenderWindowData data = renderWindowsData[owner];
                data.RenderWindowGeometryService.UpdatePositionAndSize();
            }
        }

        /// <summary>
        /// With the NewClientStructure feature on, the render service call goes through the
        /// dispatcher service to the UI thread. Otherwise it runs on the caller's thread.
        /// </summary>
        public Task<IStreamController> OpenStreamAsync( RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct )
        {
            RenderWindowData data = FindRenderWindowData(id);

            if (DevelopmentFeatures.NewClientStructure)
            {
                return dispatcherService.DispatchOnUIThread( () =>
                {
                    return data?.RenderService.OpenStreamAsync( id, configuration, ct );
                } );
            }
            else
            {
                return data?.RenderService.OpenStreamAsync( id, configuration, ct );
            }
        }

        /// <summary>
        /// Ids not found in either map are ignored through the null-conditional call.
        /// </summary>
        public void SetVisibility( RenderSurfaceId id, bool visible )
        {
            RenderWindowData data = FindRenderWindowData(id);
            data?.RenderWindowGeometryService.SetVisibility( id, visible );
        }

        /// <summary>
        /// Searches both maps, so surfaces of parked render windows are included.
        /// </summary>
        public bool GetVisibility( RenderSurfaceId id )
        {
            RenderWindowData data = FindRenderWindowData(id);

            return data.RenderWindowGeometryService.GetVisibility( id );
        }

        /// <summary>
        /// Searches the live map first, then the parked one. When nothing matches, FirstOrDefault
        /// yields a default pair whose Value is null. For example, if id 7 is in owner B's list and
        /// owner A's list is empty, the search skips A and returns B's data.
        /// </summary>
        private RenderWindowData FindRenderWindowData(RenderSurfaceId renderSurfaceId)
        {
            lock (renderWindowsData)
            {
                RenderWindowData data = renderWindowsData
                    .FirstOrDefault(pair => pair.Value.RenderSurfaceIds.Any(id => id == renderSurfaceId))
                    .Value;
                if (data == null)
                {
                    data = delayedRenderWindowsData
                        .FirstOrDefault(pair => pair.Value.RenderSurfaceIds.Any(id => id == renderSurfaceId))
                        .Value;
                }

                if (data == null)
                {
                    Log.Warn("Renderwindow does not exist");
                }

                return data;
            }
        }
    }
}
