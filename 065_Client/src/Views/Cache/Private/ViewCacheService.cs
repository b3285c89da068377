/*
 * Keeps a cache of each server's root view frame, rebuilt by reloading that server's whole view
 * tree. A reload is triggered by a camera cache flush, by a view event or by the server becoming
 * active; the last two are ignored until the camera cache has flushed on that server. Reloads for
 * one server never overlap: a request that arrives during a reload is remembered and run once
 * afterwards. A removed server's root is set aside and put back if the server is added again,
 * unless Clear ran in between. Start and Stop do nothing unless the NewClientStructure development
 * feature is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CA.Core.FeatureToggling;
using Client.Common;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.Views.Cache.Private
{
    [SingleInstance]
    internal class ViewCacheService : IViewCacheService
    {
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly IViewFacade viewFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly IServerInformationService serverInformationService;
        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// Servers with a reload running, and servers that were requested again meanwhile; both
        /// lists are read and written only under the flushInProgress lock.
        /// </summary>
        private readonly IList<ServerId> flushInProgress = new List<ServerId>();
        private readonly IList<ServerId> flushAgain = new List<ServerId>();

        /// <summary>
        /// Holds false from OnServerAdded until the first completed reload for that server, then
        /// true; removed servers have no entry.
        /// </summary>
        private readonly IDictionary<ServerId, bool> isFlushedDictionary = new Dictionary<ServerId, bool>();
        /// <summary>
        /// roots, removedRoots and isCleared are all guarded by the roots lock.
        /// </summary>
        private readonly IList<RootViewFrame> roots = new List<RootViewFrame>();
        private readonly IList<RootViewFrame> removedRoots = new List<RootViewFrame>();

        /// <summary>
        /// Set by Clear and reset by OnServerAdded; while set, roots of removed servers are dropped
        /// instead of being kept in removedRoots.
        /// </summary>
        private bool isCleared;

        public ViewCacheService(IDevelopmentFeatures developmentFeatures, IViewFacade viewFacade,
            IEventMessenger eventMessenger, IServerInformationService serverInformationService,
            ICameraCacheService cameraCacheService)
        {
            this.developmentFeatures = developmentFeatures;
            this.viewFacade = viewFacade;
            this.eventMessenger = eventMessenger;
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
        }

        public event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        public void Start()
        {
            if (!developmentFeatures.NewClientStructure)
            {
                return;
            }

            // Stop must undo exactly these subscriptions.
            eventMessenger.Subscribe<ViewEventArgs>(HandleViewEvent);

            cameraCacheService.FlushPerformed += CameraCacheServiceOnFlushPerformed;

            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerRemoved += OnServerRemoved;
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;

            Log.Info("Started aggregated view cache");
        }

        public void Stop()
        {
            if (!developmentFeatures.NewClientStructure)
            {
                return;
            }

            eventMessenger.Unsubscribe<ViewEventArgs>(HandleViewEvent);

            cameraCacheService.FlushPerformed -= CameraCacheServiceOnFlushPerformed;

            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerRemoved -= OnServerRemoved;
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;

            Log.Info("Stopped aggregated view cache");
        }

        /// <summary>
        /// Returns a copy of the list, so callers can enumerate it without holding the lock; the
        /// frames inside are the cached instances, not copies.
        /// </summary>
        public IList<RootViewFrame> Roots
        {
            get
            {
                lock (roots)
                {
                    return roots.ToList();
                }
            }
        }

        /// <summary>
        /// True once at least one added server has completed a reload; false when no server is
        /// known.
        /// </summary>
        public bool IsFlushed
        {
            get
            {
                lock (isFlushedDictionary)
                {
                    return isFlushedDictionary.Any(p => p.Value);
                }
            }
        }

        /// <summary>
        /// Returns null when no root is cached for the server.
        /// </summary>
        public RootViewFrame GetServerRoot(ServerId serverId)
        {
            lock (roots)
            {
                return roots.FirstOrDefault(r => r.ServerId == serverId);
            }
        }

        /// <summary>
        /// Drops the set-aside roots of removed servers and stops keeping new ones until a server
        /// is added; cached roots of current servers stay.
        /// </summary>
        public void Clear()
        {
            lock (roots)
            {
                isCleared = true;
                removedRoots.Clear();
            }
        }

        /// <summary>
        /// Runs the reload on a long-running task; callers attach FailOnFaulted instead of awaiting
        /// it.
        /// </summary>
        private Task FlushAsync(ServerId serverId)
        {
            return LongRunningTask.Run(() => FlushInternalAsync(serverId));
        }

        private async Task FlushInternalAsync(ServerId serverId)
        {
            // If a reload is already running, the request is recorded once, so three requests
            // during one reload lead to just one more reload afterwards.
            lock (flushInProgress)
            {
                if (flushInProgress.Contains(serverId))
                {
                    if (!flushAgain.Contains(serverId))
                    {
                        flushAgain.Add(serverId);
                    }
                    return;
                }

                flushInProgress.Add(serverId);
            }

            Log.Info("Flushing view cache for server:{0}", serverId);
            try
            {
                // The frame list is connected first, and the root is then connected to that list.
                ViewListsDto viewListsDto = await viewFacade.ListViewInfoAsync(serverId, CancellationToken.None);
                ViewFrameList viewFrameList = viewListsDto.ViewFrames.Values.ConvertToDO();
                RootViewFrame rootViewFrame = viewListsDto.ViewRootDto.ConvertToDO();
                viewFrameList.Connect();
                rootViewFrame.Connect(viewFrameList);

                RootViewFrame serverRoot;
                // The first reload stores the new root; later reloads pass the fresh tree to
                // Update on the existing object, so an instance already handed out by Roots or
                // GetServerRoot stays the cached one.
                lock (roots)
                {
                    serverRoot = roots.FirstOrDefault(l => l.ServerId == serverId);
                    if (serverRoot == null)
                    {
                        serverRoot = rootViewFrame;
                        roots.Add(serverRoot);
                    }
                    else
                    {
                        serverRoot.Update(rootViewFrame, true);
                    }

                    // If the server returns a root with a different id, the cached root takes the
                    // new id and version.
                    if (serverRoot.Id != rootViewFrame.Id)
                    {
                        Log.Error("New ViewRoot returned from server. Old id={0}, new id={1}", serverRoot.Id,
                            rootViewFrame.Id);

                        serverRoot.Id = rootViewFrame.Id;
                        serverRoot.Version = rootViewFrame.Version;
                    }
                }

                bool isFlushed;
                lock (isFlushedDictionary)
                {
                    // A server that was removed, or never added, during the await above is
                    // treated as already flushed, so no default view is created for it.
                    if (!isFlushedDictionary.TryGetValue(serverId, out isFlushed))
                    {
                        isFlushed = true;
                    }
                }

                // Default views are requested only on a server's first reload after it was added,
                // and only if its root has no layout items; a communication failure here is
                // logged, and the reload still counts as completed.
                if (!isFlushed && !serverRoot.LayoutItems.Any())
                {
                    try
                    {
                        await viewFacade.CreateViewsIfNoViewsExistAsync(serverId, Resources.Views_New_GridViewFrameName);
                    }
                    catch (CommunicationException exception)
                    {
                        Log.Warn(exception);
                    }
                }

                // The flag is set only if the entry still exists, so a server removed during the
                // reload is not added back.
                lock (isFlushedDictionary)
                {
                    if (isFlushedDictionary.ContainsKey(serverId))
                    {
                        isFlushedDictionary[serverId] = true;
                    }
                }

                // Raised only when the reload succeeds; a communication failure is logged without
                // raising it.
                FlushPerformed?.Invoke(this, new FlushPerformedEventArgs(serverId));
            }
            catch (CommunicationException exception)
            {
                Log.Warn(exception);
            }
            catch (DatabaseObjectVersionInvalidException)
            {
                // ForceRefresh starts a new reload before the finally block below clears
                // flushInProgress. If that reload checks in first, it is recorded in flushAgain
                // and runs again from the replay step below.
                ForceRefresh(serverId);
            }
            finally
            {
                lock (flushInProgress)
                {
                    flushInProgress.Remove(serverId);
                }
            }

            // Replays one reload that was requested while this one ran.
            bool needFlush;
            // flushAgain is written and read under the flushInProgress lock.
            lock (flushInProgress)
            {
                needFlush = flushAgain.Contains(serverId);
                if (needFlush)
                {
                    flushAgain.Remove(serverId);
                }
            }

            if (needFlush)
            {
                FlushAsync(serverId).FailOnFaulted();
            }
        }

        /// <summary>
        /// Sets the version of every frame in the cached tree to -1, then starts a new reload; if
        /// no root is cached, only the reload happens.
        /// </summary>
        private void ForceRefresh(ServerId serverId)
        {
            lock (roots)
            {
                RootViewFrame serverRoot = roots.FirstOrDefault(r => r.ServerId == serverId);
                if (serverRoot != null)
                {
                    ClearVersionNumber(serverRoot);
                }
            }

            FlushAsync(serverId).FailOnFaulted();
        }

        /// <summary>
        /// Recurses through a container's layout items, so nested frames also get version -1; leaf
        /// frames stop the recursion.
        /// </summary>
        private static void ClearVersionNumber(ViewFrame view)
        {
            view.Version = -1;
            ContainerViewFrame containerViewFrame = view as ContainerViewFrame;
            if (containerViewFrame == null)
            {
                return;
            }

            foreach (LayoutItem layoutItem in containerViewFrame.LayoutItems)
            {
                ClearVersionNumber(layoutItem.ViewFrame);
            }
        }

        /// <summary>
        /// A camera cache flush always triggers a view reload for the same server.
        /// </summary>
        private void CameraCacheServiceOnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            FlushAsync(e.ServerId).FailOnFaulted();
        }

        /// <summary>
        /// The event's server id is cast to ServerId. View changes on a server whose camera cache
        /// has not flushed yet are ignored.
        /// </summary>
        private void HandleViewEvent(ViewEventArgs e)
        {
            if (!cameraCacheService.IsFlushedOnServer((ServerId)e.ServerId))
            {
                return;
            }

            FlushAsync((ServerId)e.ServerId).FailOnFaulted();
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only a change to Active triggers a reload, and only after the camera cache has
            // flushed on that server.
            if (e.CurrentState == ServerConnectionState.Active)
            {
                if (!cameraCacheService.IsFlushedOnServer(e.ServerId))
                {
                    return;
                }

                FlushAsync(e.ServerId).FailOnFaulted();
            }
        }

        /// <summary>
        /// The flushed flag is removed first, so a reload still running for this server will
        /// neither create default views nor set the flag again.
        /// </summary>
        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            lock (isFlushedDictionary)
            {
                foreach (ServerId serverId in e.ServerIds)
                {
                    isFlushedDictionary.Remove(serverId);
                }
            }

            lock (roots)
            {
                foreach (ServerId serverId in e.ServerIds)
                {
                    RootViewFrame serverRoot = roots.FirstOrDefault(r => r.ServerId == serverId);
                    if (serverRoot != null)
                    {
                        roots.Remove(serverRoot);

                        // After Clear, the root is discarded; otherwise it is kept so
                        // OnServerAdded can restore it.
                        if (!isCleared)
                        {
                            removedRoots.Add(serverRoot);
                        }
                    }
                }
            }

            // FlushPerformed is raised for every removed id, whether or not a root was cached, so
            // listeners can drop the server's views.
            foreach (ServerId serverId in e.ServerIds)
            {
                FlushPerformed?.Invoke(this, new FlushPerformedEventArgs(serverId));
            }
        }

        /// <summary>
        /// A returning server gets its set-aside root back immediately; that root is refreshed on a
        /// later reload.
        /// </summary>
        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            lock (roots)
            {
                isCleared = false;
                foreach (ServerId serverId in e.ServerIds)
                {
                    RootViewFrame serverRoot = removedRoots.FirstOrDefault(r => r.ServerId == serverId);
                    if (serverRoot != null)
                    {
                        roots.Add(serverRoot);

                        removedRoots.Remove(serverRoot);
                    }
                }
            }

            // Each added id gets a new entry set to false, so its next completed reload may create
            // default views.
            lock (isFlushedDictionary)
            {
                foreach (ServerId serverId in e.ServerIds)
                {
                    isFlushedDictionary.Add(serverId, false);
                }
            }
        }
    }
}
