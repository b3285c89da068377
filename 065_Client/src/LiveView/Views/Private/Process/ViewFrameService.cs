/*
 * Builds, edits and inspects live-view layout items using per-server caches from the cache
 * service. A list of cameras or view frames becomes either one camera frame or a grid of at most
 * 25 entries, and the grid is named after its column and row count. Editing opens a grid dialog on
 * a clone of the frame and sends the result to the remote service only when the dialog is
 * confirmed. The lookup helpers walk a layout item's frame to collect camera ids or to find a
 * frame id. The constructor hooks server add and remove events, so each server's view cache flush
 * is raised again as ViewCacheFlushed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.ViewSettings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.Properties;
using CA.Core.Properties;
using WindowsClientApi.Video.LiveViewLayout;
using FlushPerformedEventArgs = Client.LiveView.Views.Process.FlushPerformedEventArgs;
using GridConfigurationMode = Client.Views.Data.GridConfigurationMode;

namespace Client.LiveView.Views.Private.Process
{
    [SingleInstance]
    [AcsOnly]
    public class ViewFrameService : IViewFrameService
    {
        private readonly ICacheService cacheService;
        private readonly ILiveViewRemoteService liveViewRemoteService;
        private readonly IViewService viewService;
        private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;
        /// <summary>
        /// Invoked once per EditAsync call rather than once at construction.
        /// </summary>
        private readonly Func<IGridConfigurations> gridConfigurationsProvider;
        /// <summary>
        /// Its SystemServer flag makes IsSameServer accept cameras from any server.
        /// </summary>
        private readonly IDevelopmentFeatures developmentFeatures;
        /// <summary>
        /// Upper bound on entries in an auto-created grid; any extra cameras or frames are dropped
        /// rather than placed in further grids.
        /// </summary>
        private const int MaxDynamicSplitSize = 25;

        public ViewFrameService(
            IServerInformationService serverInformationService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider,
            Func<IGridConfigurations> gridConfigurationsProvider,
            IDevelopmentFeatures developmentFeatures)
        {
            this.cacheService = cacheService;
            this.liveViewRemoteService = liveViewRemoteService;
            this.viewService = viewService;
            this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
            this.gridConfigurationsProvider = gridConfigurationsProvider;
            this.developmentFeatures = developmentFeatures;

            // The handlers attach or detach OnFlushPerformed on the view cache of each server id
            // carried in the event arguments.
            serverInformationService.ServerAdded += HandleServerAdded;
            serverInformationService.ServerRemoving += HandleServerRemoving;

            // The empty handler keeps ViewCacheFlushed non-null, so OnFlushPerformed can raise it
            // without a null check.
            ViewCacheFlushed += delegate { };
        }

        public event EventHandler<ViewCacheFlushedEventArgs> ViewCacheFlushed;

        /// <summary>
        /// Uses TryGetCache, so a server without a view cache gives null instead of a layout item.
        /// </summary>
        public LayoutItem GetLayoutItemById(int id, ServerId serverId)
        {
            var viewCache = cacheService.TryGetCache<IViewCache>(serverId);
            if (viewCache == null)
            {
                return null;
            }

            return viewCache.GetLayoutItemById(id);
        }

        public LayoutItem GetParentLayoutItem(int viewFrameId, ServerId serverId)
        {
            var viewCache = cacheService.TryGetCache<IViewCache>(serverId);
            // Same null result as GetLayoutItemById when the server has no view cache, here
            // through the null-conditional call.
            return viewCache?.GetLayoutItemByViewFrameId(viewFrameId);
        }

        /// <summary>
        /// Resolves the ids against the camera cache of every server that appears among them. If
        /// any of those servers has no cache, the whole call returns null. Ids a cache cannot find
        /// are skipped, and if no camera is found at all the result is also null.
        /// </summary>
        public LayoutItem CreateLayoutItem(ServerId serverId, IEnumerable<CameraId> cameraIds)
        {
            var serverIds = cameraIds.Select(c => c.ServerId).Distinct();

            var cameraModels = new List<CameraModel>();
            foreach (var entryServerId in serverIds)
            {
                var cameraCache = cacheService.TryGetCache<ICameraCache>(entryServerId);
                if (cameraCache == null)
                {
                    return null;
                }

                // The full id list is passed to each server's cache. Duplicates are not removed,
                // so a repeated id that resolves gives a repeated camera.
                cameraModels.AddRange(cameraIds.Select(cameraId => cameraCache.FindById(cameraId)).Where(camera => camera != null).ToList());
            }

            if (!cameraModels.Any())
            {
                return null;
            }

            // A single camera gets its own frame, named after the camera and bound to the
            // requested serverId rather than to the camera's server.
            if (cameraModels.Count == 1)
            {
                var cameraViewFrame = CreateCameraViewFrame(serverId, cameraModels.First());
                cameraViewFrame.Name = cameraModels.First().Name;
                return new ViewGroupLayoutItem(cameraViewFrame, autoArrange: true);
            }

            // Cameras past the 25th, in resolution order, are dropped.
            cameraModels = cameraModels.Take(MaxDynamicSplitSize).ToList();

            // These values only feed the name; placement comes from ArrangeLayoutItems. Columns is
            // the ceiling of the square root of the count and rows is the ceiling of count over
            // columns. For example, 7 cameras give 3 by 3, 5 give 3 by 2 and 25 give 5 by 5.
            var columns = (int)Math.Ceiling(Math.Sqrt(cameraModels.Count));
            var rows = (int)Math.Ceiling(cameraModels.Count / (double)columns);

            var gridViewFrame = new GridViewFrame(serverId: serverId);
            gridViewFrame.SetCameras(cameraModels);
            // Arrange runs after SetCameras so that the layout covers the cameras just set.
            gridViewFrame.ArrangeLayoutItems();
            gridViewFrame.Name = Resources.AutoViewFrame_Name_split.FormatUI(columns, rows);
            return new ViewGroupLayoutItem(gridViewFrame, autoArrange: true);
        }

        /// <summary>
        /// Same grid construction for existing view frames, with no single-item case: one frame
        /// still yields a 1 by 1 grid. Empty input returns null.
        /// </summary>
        public LayoutItem CreateLayoutItem(ServerId serverId, IReadOnlyCollection<ViewFrame> viewFrames)
        {
            if (!viewFrames.Any())
            {
                return null;
            }

            var frames = viewFrames.Take(MaxDynamicSplitSize).ToList();

            var columns = (int)Math.Ceiling(Math.Sqrt(frames.Count));
            var rows = (int)Math.Ceiling(frames.Count / (double)columns);

            var gridViewFrame = new GridViewFrame(serverId: serverId);
            gridViewFrame.SetViewFrames(frames);
            gridViewFrame.ArrangeLayoutItems();
            gridViewFrame.Name = Resources.AutoViewFrame_Name_split.FormatUI(columns, rows);
            return new ViewGroupLayoutItem(gridViewFrame, autoArrange: true);
        }

        /// <summary>
        /// A layout item counts as saved when it has an Id; a null item never does.
        /// </summary>
        public bool IsSavedInDatabase(LayoutItem layoutItem)
        {
            return layoutItem?.Id != null;
        }

        /// <summary>
        /// The dialog edits the object returned by Clone, not gridViewFrame itself. Only after
        /// confirmation is that object renamed from the dialog, converted to a DTO and sent to the
        /// server of the original frame. This method writes nothing to the local caches.
        /// </summary>
        public async Task EditAsync(GridViewFrame gridViewFrame, IViewModelBase hostViewModel, string defaultName = null)
        {
            var serverId = gridViewFrame.ServerId;
            var viewCache = cacheService.GetCache<IViewCache>(serverId);

            var parameters = new ServerSelectionControlParameters(serverId, false, false);
            var serverSelectionViewModel = serverSelectionViewModelProvider(parameters);

            var cameraCache = cacheService.GetCache<ICameraCache>(serverId);
            // May replace the current grid configuration with this frame's layout; see
            // GetGridConfigurations.
            var gridConfigurations = GetGridConfigurations(gridViewFrame);

            // An empty frame name falls back to defaultName, which may itself be null.
            var dialog = new GridViewFrameDialog(gridConfigurations, viewService)
            {
                Title = Resources.GridViewFrameDialog_EditTitle,
                ViewName = string.IsNullOrEmpty(gridViewFrame.Name) ? defaultName : gridViewFrame.Name,
                GridViewFrame = (GridViewFrame)gridViewFrame.Clone(),
                CameraCollectionView = cameraCache.AccessibleCameras,
                ViewsCollectionView = viewCache.RootViewFrame.AccessibleNonCameraAndGroupViewFrameLayoutItems,
                ServerSelectionViewModel = serverSelectionViewModel,
            };

            var result = viewService.ShowNonMvvmDialog(hostViewModel, dialog);
            // Only an explicit true counts as confirmation.
            if (result == true)
            {
                var newGridViewFrame = dialog.GridViewFrame;
                newGridViewFrame.Name = dialog.ViewName;

                var newGridViewFrameDo = Client.LiveView.Views.Data.DtoDOConverter.ConvertToDto(newGridViewFrame);

                await liveViewRemoteService.EditViewAsync(newGridViewFrameDo, gridViewFrame.ServerId);
            }
        }

        /// <summary>
        /// Gives an empty string when the item or its frame is null; a frame whose Name is null
        /// still passes that null through.
        /// </summary>
        public string GetViewFrameName(LayoutItem layoutItem)
        {
            return layoutItem?.ViewFrame != null ? layoutItem.ViewFrame.Name : string.Empty;
        }

        /// <summary>
        /// A playback frame always yields its own camera id, whatever its server or state. A camera
        /// frame yields its id only when the camera has an id, is on the requested server (or
        /// SystemServer is on), is not removed and its server is connected. Any other frame goes on
        /// to the container check. A container contributes only its direct children.
        /// </summary>
        public IEnumerable<CameraId> GetCameraIdsOnFirstLayer(LayoutItem layoutItem, ServerId serverId)
        {
            if (layoutItem == null)
            {
                return Enumerable.Empty<CameraId>();
            }

            if (layoutItem.ViewFrame is PlaybackViewFrame playbackViewFrame)
            {
                return new[]
                {
                    new CameraId(playbackViewFrame.CameraId, playbackViewFrame.ServerId)
                };
            }

            if (layoutItem.ViewFrame is CameraViewFrame cameraViewFrame)
            {
                if (cameraViewFrame.Camera != null)
                {
                    if (cameraViewFrame.Camera.Id != null
                        && IsSameServer(serverId, cameraViewFrame)
                        && !cameraViewFrame.Camera.IsRemoved
                        && !cameraViewFrame.Camera.IsCameraServerDisconnected)
                    {
                        return new[]
                        {
                            new CameraId(cameraViewFrame.Camera)
                        };
                    }
                }
            }

            var containerViewFrame = layoutItem.ViewFrame as ContainerViewFrame;
            if (containerViewFrame != null)
            {
                return GetContainerCameraIds(containerViewFrame, serverId);
            }

            return Enumerable.Empty<CameraId>();
        }

        /// <summary>
        /// A playback or camera frame that has an Id decides the answer by comparing ids. When its
        /// Id is null, the check moves on to the container test. Containers are searched
        /// recursively to any depth.
        /// </summary>
        public bool IsViewFrameInView(int viewFrameId, LayoutItem layoutItem)
        {
            if (layoutItem == null)
            {
                return false;
            }

            var playbackViewFrame = layoutItem.ViewFrame as PlaybackViewFrame;
            if (playbackViewFrame != null)
            {
                if (playbackViewFrame.Id != null)
                {
                    return playbackViewFrame.Id == viewFrameId;
                }
            }

            var cameraViewFrame = layoutItem.ViewFrame as CameraViewFrame;
            if (cameraViewFrame != null)
            {
                if (cameraViewFrame.Id != null)
                {
                    return cameraViewFrame.Id == viewFrameId;
                }
            }

            var containerViewFrame = layoutItem.ViewFrame as ContainerViewFrame;
            if (containerViewFrame != null)
            {
                foreach (var item in containerViewFrame.LayoutItems)
                {
                    if (IsViewFrameInView(viewFrameId, item))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A lazy iterator, so LayoutItems is read when the result is enumerated, not when
        /// GetCameraIdsOnFirstLayer returns. Nested containers are not entered. The camera checks
        /// match those in GetCameraIdsOnFirstLayer.
        /// </summary>
        private IEnumerable<CameraId> GetContainerCameraIds(ContainerViewFrame containerViewFrame, ServerId serverId)
        {
            foreach (var layoutItem in containerViewFrame.LayoutItems)
            {
                var playbackViewFrame = layoutItem.ViewFrame as PlaybackViewFrame;
                if (playbackViewFrame != null)
                {
                    yield return new CameraId(playbackViewFrame.CameraId, playbackViewFrame.ServerId);
                }
                else
                {
                    var cameraViewFrame = layoutItem.ViewFrame as CameraViewFrame;
                    if (cameraViewFrame != null && cameraViewFrame.Camera != null)
                    {
                        if (cameraViewFrame.Camera.Id != null
                            && IsSameServer(serverId, cameraViewFrame)
                            && !cameraViewFrame.Camera.IsRemoved
                            && !cameraViewFrame.Camera.IsCameraServerDisconnected)
                        {
                            yield return new CameraId(cameraViewFrame.Camera);
                        }
                    }
                }
            }
        }

        private bool IsSameServer(ServerId serverId, CameraViewFrame cameraViewFrame)
        {
            // With SystemServer enabled, every camera counts as being on the requested server.
            if (developmentFeatures.SystemServer)
            {
                return true;
            }

            return cameraViewFrame.Camera.ServerId == serverId;
        }

        /// <summary>
        /// Converts the frame's layout into a Current-mode configuration and sets it as current
        /// only when no existing configuration matches. Otherwise the provider's configurations are
        /// returned unchanged.
        /// </summary>
        private IGridConfigurations GetGridConfigurations(GridViewFrame gridViewFrame)
        {
            var gridConfigurations = gridConfigurationsProvider();
            var gridConfigurationViewModel = Data.Convert.To(GridConfigurationMode.Current, gridViewFrame);
            if (!gridConfigurations.HasMatchingConfiguration(gridConfigurationViewModel))
            {
                gridConfigurations.SetCurrentGridConfiguration(gridConfigurationViewModel);
            }

            return gridConfigurations;
        }

        /// <summary>
        /// Naming the frame is left to the caller.
        /// </summary>
        private static CameraViewFrame CreateCameraViewFrame(ServerId serverId, CameraModel camera)
        {
            return new CameraViewFrame(serverId)
            {
                Camera = camera
            };
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                var viewCache = cacheService.GetCache<IViewCache>(serverId);
                viewCache.FlushPerformed += OnFlushPerformed;
            }
        }

        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                var viewCache = cacheService.GetCache<IViewCache>(serverId);
                viewCache.FlushPerformed -= OnFlushPerformed;
            }
        }

        private void OnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            // Only the server id from the flush is passed on to subscribers.
            ViewCacheFlushed(this, new ViewCacheFlushedEventArgs(e.ServerId));
        }

        /// <summary>
        /// Returns the root frame of the given server's view cache.
        /// </summary>
        private RootViewFrame GetRoot(ServerId serverId)
        {
            var viewCache = cacheService.GetCache<IViewCache>(serverId);
            return viewCache.RootViewFrame;
        }
    }
}
