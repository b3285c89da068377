/*
 * Keeps one root view-frame tree per connected server, built from the server's view data and
 * stored in a lock-guarded list. A flush fetches the DTOs, builds a new root and either adds it or
 * merges it into the existing root. It then relinks layout items that point at frames on other
 * servers and refreshes frames that proxy web pages. Server removal parks a root so that the same
 * server reconnecting gets it back. Start must run before events reach the service; Stop detaches
 * the same handlers.
 */
namespace Client.Common.Cache.Views.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Client.Common.Cache.ComponentWebPages;
    using Client.Common.Cache.ComponentWebPages.Data;
    using Client.Properties;
    using Client.Views.Data;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Services.Views;
    using WindowsClientApi.Services.Views.ViewFrame;
    using WindowsClientApi.Services.WebPages.Dtos;

    [SingleInstance]
    internal class ViewCacheService : AggregatedCacheServiceBase, IViewCacheService
    {
        private readonly IViewFacade viewFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly IViewFrameService viewFrameService;
        private readonly IIconCacheService iconCacheService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IList<RootViewFrame> roots = new List<RootViewFrame>();
        private readonly IList<RootViewFrame> removedRoots = new List<RootViewFrame>();
        /// <summary>
        /// Set by Clear and reset by OnServerAdded; while true, roots of removed servers are
        /// dropped instead of being parked in removedRoots.
        /// </summary>
        private bool isCleared;

        public ViewCacheService(
            IViewFacade viewFacade,
            IEventMessenger eventMessenger,
            IServerInformationService serverInformationService,
            IViewFrameService viewFrameService,
            IIconCacheService iconCacheService,
            IWebPageCacheService webPageCacheService,
            Func<ServerCacheInfo> cacheInfoProvider)
            : base(serverInformationService, cacheInfoProvider)
        {
            this.viewFacade = viewFacade;
            this.eventMessenger = eventMessenger;
            this.viewFrameService = viewFrameService;
            this.iconCacheService = iconCacheService;
            this.webPageCacheService = webPageCacheService;
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while other threads add
        /// or remove roots.
        /// </summary>
        public IList<RootViewFrame> Roots
        {
            get
            {
                lock (this.roots)
                {
                    return this.roots.ToList();
                }
            }
        }

        public RootViewFrame GetServerRoot(ServerId serverId)
        {
            lock (this.roots)
            {
                return this.roots.FirstOrDefault(r => r.ServerId == serverId);
            }
        }

        public override void Clear()
        {
            base.Clear();

            lock (this.roots)
            {
                // With the flag set, servers removed after this Clear have their roots dropped
                // rather than kept for reuse.
                this.isCleared = true;
                this.removedRoots.Clear();
                this.roots.Clear();
            }
        }

        /// <summary>
        /// Finds the view frame for the specified datbase id.
        /// </summary>
        public ViewFrame FindView(ViewId id)
        {
            // A null id, an unknown server or no matching database id all yield null rather than
            // an exception.
            if (id == null)
            {
                return null;
            }

            var root = this.GetServerRoot(id.ServerId);
            if (root == null)
            {
                return null;
            }

            var views = root.FindViews<ViewFrame>(f => f.Id == id.DatabaseId);
            return views?.FirstOrDefault();
        }

        public override void Start()
        {
            base.Start();
            // Each handler here is detached in Stop with the same method group, so Start and Stop
            // must stay paired.
            this.eventMessenger.Subscribe<ViewFlushRequestEventArgs>(this.HandleViewEvent);
            this.iconCacheService.IconsUpdated += this.OnIconsUpdated;
            this.webPageCacheService.FlushPerformed += this.OnWebPageCacheFlushPerformed;
            this.webPageCacheService.WebPagesUpdated += this.OnWebPagesUpdated;
        }

        public override void Stop()
        {
            base.Stop();
            this.eventMessenger.Unsubscribe<ViewFlushRequestEventArgs>(this.HandleViewEvent);
            this.iconCacheService.IconsUpdated -= this.OnIconsUpdated;
            this.webPageCacheService.FlushPerformed -= this.OnWebPageCacheFlushPerformed;
            this.webPageCacheService.WebPagesUpdated -= this.OnWebPagesUpdated;
        }

        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);
            lock (this.roots)
            {
                var root = this.roots.FirstOrDefault(r => r.ServerId == serverId);
                if (root == null)
                {
                    return;
                }

                // Unregistered before leaving the list; OnServerAdded calls Register again if this
                // root is reused.
                root.UnRegister();
                this.roots.Remove(root);
                if (!this.isCleared)
                {
                    this.removedRoots.Add(root); // to be able to re-use a cached root later on if the same VMS comes online again
                }
            }

            // Runs outside the lock; remote layout items pointing into the removed server now find
            // no root and get a null ViewFrame.
            this.RefreshLayoutItemsWithViewFramesWhichExistOnOtherServers();
        }

        protected override void OnServerAdded(ServerId serverId)
        {
            base.OnServerAdded(serverId);
            lock (this.roots)
            {
                // A newly added server ends the cleared state, so later removals park their roots
                // again.
                this.isCleared = false;

                // start by checking if a cached root node exists from a previously connected VMS and re-use it
                var cachedRoot = this.removedRoots.FirstOrDefault(r => r.ServerId == serverId);
                if (cachedRoot == null)
                {
                    return;
                }

                this.roots.Add(cachedRoot);
                this.removedRoots.Remove(cachedRoot);
                cachedRoot.Register();
            }

            // Lets remote layout items on every server link to frames in the reused root again.
            this.RefreshLayoutItemsWithViewFramesWhichExistOnOtherServers();
        }

        protected override Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            return this.FlushViewCacheAsync(serverId, ct);
        }

        private async Task FlushViewCacheAsync(ServerId serverId, CancellationToken ct, int retryCount = 0)
        {
            try
            {
                // Fetches every view frame DTO of the server and builds a root from them; a null
                // root ends the flush early, skipping the proxy web page refresh at the end.
                var viewFramesDtos = await this.viewFacade.GetAllAsync(new ServerIdDto(serverId), ct);
                var view = this.viewFrameService.CreateRootViewFrame(viewFramesDtos.ToList());

                if (view == null)
                {
                    Log.Warn("View cache failed to flush due to root view does not exist: {0}", serverId);
                    return;
                }

                RootViewFrame root;
                lock (this.roots)
                {
                    root = this.roots.FirstOrDefault(l => l.ServerId == serverId);
                }

                if (root == null)
                {
                    root = view;
                    lock (this.roots)
                    {
                        this.roots.Add(root);
                    }
                }
                else
                {
                    // An existing root is kept and updated in place from the new tree, being
                    // unregistered first and registered again afterwards.
                    root.UnRegister();
                    root.Update(view, root.GetAllViewFrames(), true);
                }

                root.Register();

                // If the server now reports a different root, the kept object takes its id and
                // version and keeps its other content.
                if (root.Id != view.Id)
                {
                    Log.Error("New ViewRoot returned from server. Old id={0}, new id={1}", root.Id, view.Id);
                    root.Id = view.Id;
                    root.Version = view.Version;
                }

                // Only when the server has not been flushed before and the root has no layout
                // items are default views requested; a communication failure is logged and the
                // flush goes on.
                if (!this.IsServerFlushed(serverId) && !root.LayoutItems.Any())
                {
                    // New view created - enable out of the box functionality
                    try
                    {
                        // This should only be done first time when the view cache is flushed - i.e. if a new empty root node is created!
                        await this.viewFacade.CreateViewsIfNoViewsExistAsync(serverId, Resources.Views_New_GridViewFrameName, CancellationToken.None);
                    }
                    catch (System.ServiceModel.CommunicationException e)
                    {
                        Log.Warn(e);
                    }
                }

                this.RefreshLayoutItemsWithViewFramesWhichExistOnOtherServers();
            }
            catch (DatabaseObjectVersionInvalidException)
            {
                // Retries run with counts 1 to 4; a conflict at count 4 (the fifth attempt) is
                // rethrown to the caller.
                if (retryCount > 3)
                {
                    throw;
                }

                Log.Warn($"Database version conflict, forcing a refresh: {serverId}");

                lock (this.roots)
                {
                    var root = this.roots.FirstOrDefault(r => r.ServerId == serverId);
                    if (root != null)
                    {
                        // Marks every frame in the cached tree with version -1 before the next
                        // attempt rebuilds and merges it.
                        ClearVersionNumber(root);
                    }
                }

                await this.FlushViewCacheAsync(serverId, ct, retryCount + 1);
            }

            // Reached after a completed flush and also after a retry returns.
            this.RefreshProxyWebpageViewFrames();
        }

        /// <summary>
        /// Walks a container's layout items recursively; items with no frame are skipped by the
        /// null check.
        /// </summary>
        private static void ClearVersionNumber(ViewFrame view)
        {
            if (view == null)
            {
                return;
            }

            view.Version = -1;

            if (view is not ContainerViewFrame container)
            {
                return;
            }

            foreach (var layoutItem in container.LayoutItems)
            {
                ClearVersionNumber(layoutItem.ViewFrame);
            }
        }

        private void RefreshLayoutItemsWithViewFramesWhichExistOnOtherServers()
        {
            // Each root gets its own traversal list, so an item already visited under one root is
            // still checked under another.
            foreach (var root in this.Roots)
            {
                this.RefreshLayoutItemsWithViewFramesWhichExistOnOtherServers(root, new List<LayoutItem>());
            }
        }

        private void RefreshLayoutItemsWithViewFramesWhichExistOnOtherServers(
            ContainerViewFrame parent,
            ICollection<LayoutItem> traversed)
        {
            foreach (var item in parent.LayoutItems)
            {
                // Guards against cycles and shared items: each layout item is handled once per
                // root, even if two containers list it.
                if (traversed.Any(i => i == item))
                {
                    continue;
                }

                traversed.Add(item);

                // Recurses into nested containers first, so their remote items are linked before
                // this item is checked.
                if (item.ViewFrame is ContainerViewFrame c)
                {
                    this.RefreshLayoutItemsWithViewFramesWhichExistOnOtherServers(c, traversed);
                }

                if (!item.HasRemoteViewFrame)
                {
                    continue;
                }

                ViewFrame viewFrame;
                // Only the lookup holds the lock; the tree walk and assignments run outside it.
                lock (this.roots)
                {
                    // Finds the root for the item's server and searches it by frame id; no root or
                    // no match gives null, which unlinks the item.
                    viewFrame = this.roots.FirstOrDefault(l => l.ServerId == item.ViewServerId)?.FindViewsInFolder<ViewFrame>(v => v.Id == item.ViewFrameId).FirstOrDefault();
                }

                // Assigning and logging happen only when the link actually changes.
                if (item.ViewFrame == viewFrame)
                {
                    continue;
                }

                item.ViewFrame = viewFrame;
                var viewFrameName = viewFrame != null ? $"{viewFrame.Name} ({viewFrame.Id})" : "null";
                Log.Trace($"Layout item ({item.Id}) on server {item.ServerId} has been set to {viewFrameName}");
            }
        }

        private void HandleViewEvent(ViewFlushRequestEventArgs e)
        {
            // The flush is not awaited here; its task is passed to CrashOnFaulted instead of being
            // observed by the caller.
            this.FlushAsync(e.ServerId).CrashOnFaulted();
        }

        private void OnIconsUpdated(object sender, EventArgs e)
        {
            lock (this.roots)
            {
                foreach (var root in this.roots)
                {
                    // A fresh list is passed to each root's refresh call.
                    root.RefreshIcon(new List<ViewFrame>());
                }
            }
        }

        private void OnWebPagesUpdated(object sender, WebPagesEventArgs e)
        {
            // Only pages shown in a document window are passed on; the rest of the event's pages
            // are ignored.
            var documentWindows = e.WebPages.Where(wp => wp.PresentationPlace == PresentationPlace.DocumentWindow).ToList();
            this.RefreshProxyWebpageViewFrames(documentWindows);
        }

        private void OnWebPageCacheFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            // A flush of the web page cache for a server triggers a flush of that server's view
            // cache.
            this.FlushAsync(e.ServerId).CrashOnFaulted();
        }

        private void RefreshProxyWebpageViewFrames()
        {
            // Reads the current document window pages from the web page cache, the same filter
            // that OnWebPagesUpdated applies.
            var documentWindows = this.webPageCacheService.GetWebPageModels(wp => wp.PresentationPlace == PresentationPlace.DocumentWindow);
            this.RefreshProxyWebpageViewFrames(documentWindows);
        }

        private void RefreshProxyWebpageViewFrames(IReadOnlyList<ComponentWebPageModel> webPages)
        {
            // An empty list returns without taking the lock or touching any root.
            if (!webPages.Any())
            {
                return;
            }

            lock (this.roots)
            {
                foreach (var root in this.roots)
                {
                    root.RefreshProxyWebpageViewFrame(webPages, new List<ViewFrame>());
                }
            }
        }
    }
}
