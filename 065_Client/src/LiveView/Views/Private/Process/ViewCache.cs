/*
 * Keeps one server's view frames and root view layout in memory, loads them from the view facade
 * and refreshes them when related events arrive. Requests to start updating or to update
 * everything are put off until this server's camera cache has flushed: flags record them and a
 * one-shot camera cache handler replays them. A flush fetches the view lists, updates
 * ViewFrameList, syncs RootViewFrame, may ask the server to create default views on the first
 * flush, and then connects the root to the frames. PerformPostFlushOperations then raises
 * FlushPerformed. While updating, permission cache flushes, matching view events and added servers
 * trigger further flushes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Properties;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.LiveViewLayout;
using Client.Common;
using FlushPerformedEventArgs = Client.LiveView.Views.Process.FlushPerformedEventArgs;

namespace Client.LiveView.Views.Private.Process
{
    public class ViewCache : BaseCache, IViewCache
    {
        private readonly ILog log = Log.Create();

        private readonly ICameraCache cameraCache;
        private readonly ServerId serverId;
        private readonly WindowsClientApi.Video.LiveViewLayout.IViewFacade viewFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly ICacheService cacheService;
        private readonly IServerInformationService serverInformationService;

        private IUserPermissionCache userPermissionCache;
        /// <summary>
        /// Stays false until PerformPostFlushOperations first runs; ProcessFlushResults uses it to
        /// adopt the root id quietly and to try creating default views.
        /// </summary>
        private bool isFirstFlushPerformed;
        /// <summary>
        /// Allows one extra flush after the first camera cache flush seen while updating.
        /// </summary>
        private bool isFirstCameraCacheFlushPerformed;
        /// <summary>
        /// Set when a start or full update is requested, so CameraCacheFlushedStartCache can replay
        /// it after the camera cache flushes.
        /// </summary>
        private bool shouldStartUpdating;
        private bool shouldUpdateAll;

        public ViewCache(ICacheService cacheService, ICameraCache cameraCache, IServerInformationService serverInformationService, ServerId serverId, WindowsClientApi.Video.LiveViewLayout.IViewFacade viewFacade, IEventMessenger eventMessenger, IDevelopmentFeatures developmentFeatures)
        {
            this.RootViewFrame = new RootViewFrame(null, null, serverId);
            this.ViewFrameList = new ViewFrameList();

            this.cacheService = cacheService;
            this.cameraCache = cameraCache;
            this.serverInformationService = serverInformationService;
            this.serverId = serverId;
            this.viewFacade = viewFacade;
            this.eventMessenger = eventMessenger;
            this.developmentFeatures = developmentFeatures;
            // This handler removes itself when it runs, so it acts only on the first camera cache
            // flush after construction.
            this.cameraCache.FlushPerformed += this.CameraCacheFlushedStartCache;
        }

        public event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        public RootViewFrame RootViewFrame { get; private set; }
        public ViewFrameList ViewFrameList { get; private set; }

        protected override ILog Logger
        {
            get { return this.log; }
        }

        public override void UpdateAll()
        {
            // The flag is set even when the update is put off; the base update runs now only if
            // cameras are already loaded.
            shouldUpdateAll = true;
            if (this.cameraCache.HasBeenFlushed)
            {
                base.UpdateAll();
            }
        }

        public override void Clear()
        {
            Logger.Debug("Clear");
            this.ViewFrameList.Clear();
        }

        public LayoutItem GetLayoutItemById(int id)
        {
            return this.RootViewFrame.FindLayoutItemById(id);
        }

        public LayoutItem GetLayoutItemByViewFrameId(int id)
        {
            return this.RootViewFrame.FindLayoutItemByViewFrameId(id);
        }

        public ViewFrame GetViewFrameById(int id)
        {
            return this.ViewFrameList.GetById(id);
        }

        public IEnumerable<ViewFrame> GetViewFramesByType<T>()
        {
            // T has no constraint, so a type that no ViewFrame derives from returns an empty
            // sequence.
            return this.ViewFrameList.Values.Where(viewFrame => viewFrame is T);
        }

        protected override async Task ExecuteFlushTaskAsync(CancellationToken ct)
        {
            Logger.Debug("ExecuteFlushTaskAsync");

            var viewLists = await this.viewFacade.ListViewInfoAsync(this.serverId, ct);
            // Runs after the await, so the results are applied only once the server call
            // completes.
            this.ProcessFlushResults(viewLists);
        }

        protected override void PerformPostFlushOperations()
        {
            if (!this.isFirstFlushPerformed)
            {
                this.isFirstFlushPerformed = true;
            }
            // Every completed flush notifies listeners with this server's id, not only the first
            // one.
            this.OnFlushPerformed(new FlushPerformedEventArgs(this.serverId, true));
        }

        protected override void ClearVersionNumbers()
        {
            Logger.Debug("ClearVersionNumbers");

            foreach (var viewFrame in this.ViewFrameList.Values)
            {
                viewFrame.Version = -1;
            }
        }

        protected override void InternalStartUpdating()
        {
            // The flag is recorded before the check so a start made before cameras load is not
            // lost.
            shouldStartUpdating = true;
            if (this.cameraCache.HasBeenFlushed)
            {
                Logger.Debug("StartUpdating");

                this.cameraCache.FlushPerformed += this.CameraCache_FlushIsPerformed;
                // The permission cache is fetched once and kept, so later stop and start calls
                // reuse it.
                if (this.userPermissionCache == null)
                {
                    this.userPermissionCache = cacheService.GetCache<IUserPermissionCache>(this.serverId);
                }

                this.userPermissionCache.FlushPerformed += this.UserPermissionCacheFlushed;

                // IsSameServer filters the view events, so only matching ones reach ViewEvent.
                this.eventMessenger.Subscribe<ViewEventArgs>(this.ViewEvent, this.IsSameServer);

                this.serverInformationService.ServerAdded += HandleServerAdded;
            }
        }

        protected override void InternalStopUpdating()
        {
            Logger.Debug("StopUpdating");

            // Removing a handler that was never added has no effect on a C# event, so stopping
            // after a put-off start does nothing here.
            this.cameraCache.FlushPerformed -= this.CameraCache_FlushIsPerformed;

            if (this.userPermissionCache != null)
            {
                this.userPermissionCache.FlushPerformed -= this.UserPermissionCacheFlushed;
            }

            this.eventMessenger.Unsubscribe<ViewEventArgs>(this.ViewEvent);

            this.serverInformationService.ServerAdded -= HandleServerAdded;
        }

        protected virtual void OnFlushPerformed(FlushPerformedEventArgs e)
        {
            RaiseEvent(this.FlushPerformed, e);
        }

        private void ProcessFlushResults(ViewListsDto viewLists)
        {
            Logger.Debug("ProcessFlushResults");

            // A null result logs a warning and leaves the cached frames and root unchanged.
            if (viewLists == null)
            {
                Logger.Warn("ProcessFlushResults failed. Could not get ViewLists from server.");
                return;
            }

            var viewFrames = DtoDOConverter.ConvertToDO(viewLists.ViewFrames.Values);

            // Frames are updated before the root so that Connect at the end links the root to
            // current frames.
            this.ViewFrameList.Update(viewFrames);

            var viewRoot = DtoDOConverter.ConvertToDO(viewLists.ViewRootDto);
            // On the first flush the server's root id and version are adopted as is. Later, a
            // different id, for example old id 5 and new id 7, is logged as an error and id 7 with
            // its version is then adopted.
            if (!this.isFirstFlushPerformed)
            {
                this.RootViewFrame.Id = viewRoot.Id;
                this.RootViewFrame.Version = viewRoot.Version;
            }
            else
            {
                if (this.RootViewFrame.Id != viewRoot.Id)
                {
                    Logger.Error("New ViewRoot returned from server. Old id={0}, new id={1}", this.RootViewFrame.Id, viewRoot.Id);
                    this.RootViewFrame.Id = viewRoot.Id;
                    this.RootViewFrame.Version = viewRoot.Version;
                }
            }
            this.RootViewFrame.Update(viewRoot, true);

            if (!this.isFirstFlushPerformed)
            {
                // Not awaited; it checks the root's layout items after the update above.
                CreateViewsIfNoViewsExistAsync().FailOnFaulted();
            }

            this.RootViewFrame.Connect(this.ViewFrameList);
        }

        private void CameraCache_FlushIsPerformed(object sender, EventArgs e)
        {
            // The flag below is read and written here and is not locked, so this handler expects
            // the UI thread.
            AssertUIThread();

            //On the initial flush, all cameras will not be loaded. So flush is required once more.
            if (!this.isFirstCameraCacheFlushPerformed)
            {
                this.isFirstCameraCacheFlushPerformed = true;
                this.FlushAsync(CancellationToken.None).FailOnFaulted();
            }
        }

        private void CameraCacheFlushedStartCache(object sender, EventArgs e)
        {
            // Unsubscribing first keeps this handler one-shot, even if the replayed calls lead to
            // another camera cache flush.
            this.cameraCache.FlushPerformed -= this.CameraCacheFlushedStartCache;
            if (shouldStartUpdating)
            {
                this.StartUpdating();
            }

            if (shouldUpdateAll)
            {
                this.UpdateAll();
            }
        }

        private void UserPermissionCacheFlushed(object sender, EventArgs e)
        {
            this.RequestFlush();
        }

        private void ViewEvent(ViewEventArgs e)
        {
            this.RequestFlush();
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            // With no subscribers the event is null, and nothing is raised.
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            // A camera view frame with a null Camera is the only case that leads to a flush here;
            // without one, added servers are ignored.
            bool isCamerasMissing = this.ViewFrameList
                .Select(v => v.Value)
                .OfType<CameraViewFrame>()
                .Any(c => c.Camera == null);

            if (isCamerasMissing)
            {
                Logger.Debug("A flush of the view cache was triggered by one of the added servers.");
                bool isSomeServerFlushed = false;
                // For example, with one added server already flushed and one not, the second
                // server gets a one-shot handler and a flush starts at once because of the first.
                foreach (var serverId in e.ServerIds)
                {
                    var cameraCache = this.cacheService.GetCache<ICameraCache>(serverId);

                    if (!cameraCache.HasBeenFlushed)
                    {
                        cameraCache.FlushPerformed += CameraCache_FlushPerformed;
                    }
                    else
                    {
                        isSomeServerFlushed = true;
                    }
                }

                if (isSomeServerFlushed)
                {
                    this.FlushAsync(CancellationToken.None).FailOnFaulted();
                }
            }
        }

        private void CameraCache_FlushPerformed(object sender, EventArgs e)
        {
            ((ICameraCache)sender).FlushPerformed -= this.CameraCache_FlushPerformed;
            this.FlushAsync(CancellationToken.None).FailOnFaulted();
        }

        private async Task CreateViewsIfNoViewsExistAsync()
        {
            // Views are requested only when the root has no layout items after the first flush.
            if (RootViewFrame.LayoutItems.Count > 0)
            {
                return;
            }

            try
            {
                await this.viewFacade.CreateViewsIfNoViewsExistAsync(serverId, Resources.Views_New_GridViewFrameName);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Log.Warn(ex);
            }
        }

        private bool IsSameServer(ViewEventArgs e)
        {
            // With the SystemServer feature on, view events from every server are accepted.
            if (developmentFeatures.SystemServer)
            {
                return true;
            }

            return e.ServerId == serverId;
        }
    }
}
