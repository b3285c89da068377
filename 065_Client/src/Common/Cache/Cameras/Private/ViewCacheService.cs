/*
 * Keeps one cached RootViewFrame tree per server and reloads it from the server whenever a flush
 * is triggered. Start, only when the NewClientStructure feature is on, hooks camera-cache flushes,
 * view events, reconnections and server add/remove; the first three queue FlushAsync, the last two
 * only adjust cached state. A flush fetches the server's view list on a long-running task and
 * merges it into the cached root, and flushes for one server never overlap, since a request
 * arriving mid-flush is recorded and replayed once afterwards. Shared state is guarded by three
 * locks: roots (also covering removedRoots and isCleared), isFlushedDictionary, and
 * flushInProgress (also covering flushAgain).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CA.Core.FeatureToggling;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Video.LiveViewLayout;
using Client.Common.Cache.Views;

namespace Client.Common.Cache.Cameras.Private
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
        /// Set by Clear and reset by OnServerAdded, always under the roots lock; while it is set,
        /// roots of removed servers are discarded instead of kept in removedRoots.
        /// </summary>
        private bool isCleared;

        /// <summary>
        /// Servers with a flush currently running; flushAgain holds servers that requested another
        /// flush meanwhile, each at most once.
        /// </summary>
        private readonly IList<ServerId> flushInProgress = new List<ServerId>();
        private readonly IList<ServerId> flushAgain = new List<ServerId>();
        /// <summary>
        /// Per-server flag that becomes true after a completed flush; an entry exists only between
        /// ServerAdded, which stores false, and ServerRemoved.
        /// </summary>
        private readonly IDictionary<ServerId, bool> isFlushedDictionary = new Dictionary<ServerId, bool>();
        private readonly IList<RootViewFrame> roots = new List<RootViewFrame>();
        /// <summary>
        /// Roots of removed servers, kept so that a server added again gets its former root back,
        /// unless Clear ran in between.
        /// </summary>
        private readonly IList<RootViewFrame> removedRoots = new List<RootViewFrame>();
        public event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        public ViewCacheService(IDevelopmentFeatures developmentFeatures, IViewFacade viewFacade, IEventMessenger eventMessenger, IServerInformationService serverInformationService, ICameraCacheService cameraCacheService)
        {
            this.developmentFeatures = developmentFeatures;
            this.viewFacade = viewFacade;
            this.eventMessenger = eventMessenger;
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
        }

        /// <summary>
        /// Returns a copy made under the lock so callers can enumerate it while flushes add or
        /// remove roots; the RootViewFrame objects in it are shared, not copied.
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
        /// True as soon as any registered server has completed a flush, not only when all of them
        /// have.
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

        public RootViewFrame GetServerRoot(ServerId serverId)
        {
            lock (roots)
            {
                return roots.FirstOrDefault(r => r.ServerId == serverId);
            }
        }

        /// <summary>
        /// Drops the stored roots of removed servers and stops keeping new ones until the next
        /// ServerAdded; roots of current servers stay cached.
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
        /// A null id and a server with no cached root both give null; otherwise the lookup by
        /// database id is delegated to that server's root.
        /// </summary>
        public ViewFrame FindView(ViewId id)
        {
            if (id != null)
            {
                return GetServerRoot(id.ServerId)?.FindView(id.DatabaseId);
            }

            return null;
        }

        public void Start()
        {
            // Stop applies the same check, so subscribing and unsubscribing both happen only in
            // this mode.
            if (!developmentFeatures.NewClientStructure)
            {
                return;
            }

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
        /// Runs the flush on a long-running task; every caller here fires it and attaches
        /// FailOnFaulted instead of awaiting it.
        /// </summary>
        private Task FlushAsync(ServerId serverId)
        {
            return LongRunningTask.Run(() => FlushInternalAsync(serverId));
        }

        private async Task FlushInternalAsync(ServerId serverId)
        {
            // A second request for a server that is already flushing is not run concurrently; it
            // is noted once in flushAgain and replayed after the running flush ends.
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
                // CancellationToken.None means this fetch cannot be cancelled from here.
                var listsDto = await viewFacade.ListViewInfoAsync(serverId, System.Threading.CancellationToken.None);

                var viewFrames = DtoDOConverter.ConvertToDO(listsDto.ViewFrames.Values);
                var newRoot = DtoDOConverter.ConvertToDO(listsDto.ViewRootDto);
                // The fetched frames are connected among themselves before the new root is
                // connected to that set.
                viewFrames.Connect();
                newRoot.Connect(viewFrames);

                RootViewFrame oldRoot;
                lock (roots)
                {
                    oldRoot = roots.FirstOrDefault(l => l.ServerId == serverId);
                }

                // A first flush adopts the new root as it is; later flushes update the existing
                // instance in place with force, so root objects already handed out by Roots or
                // GetServerRoot show the new content.
                if (oldRoot == null)
                {
                    oldRoot = newRoot;
                    lock (roots)
                    {
                        roots.Add(oldRoot);
                    }
                }
                else
                {
                    oldRoot.Update(newRoot, force:true);
                }

                // The ids can differ only on the update path, since a first flush made oldRoot the
                // new root; the cached root then takes over the server's id and version.
                if (oldRoot.Id != newRoot.Id)
                {
                    Log.Error("New ViewRoot returned from server. Old id={0}, new id={1}", oldRoot.Id, newRoot.Id);
                    oldRoot.Id = newRoot.Id;
                    oldRoot.Version = newRoot.Version;
                }
                
                var attemptLoadFromServer = false;
                lock (isFlushedDictionary)
                {
                    // False only for a server added but not yet flushed: after ServerAdded stores
                    // false, a first flush that finds an empty root asks the server to create
                    // default views named from the resources.
                    attemptLoadFromServer = !isFlushedDictionary.ContainsKey(serverId) || isFlushedDictionary[serverId];
                }

                if (!attemptLoadFromServer && !oldRoot.LayoutItems.Any())
                {
                   
                    try
                    {
                        await viewFacade.CreateViewsIfNoViewsExistAsync(serverId, Client.Properties.Resources.Views_New_GridViewFrameName);
                        // Server events will do the rest if everything is ok
                    }
                    catch (CommunicationException ex)
                    {
                        Log.Warn(ex);
                    }
                }

                // Marks the server flushed only while it is still registered, so a server removed
                // mid-flush gets no entry back.
                lock (isFlushedDictionary)
                {
                    if (isFlushedDictionary.ContainsKey(serverId))
                    {
                        isFlushedDictionary[serverId] = true;
                    }
                }

                // Reached only on success; a CommunicationException is logged and skips both the
                // flag above and this event.
                FlushPerformed?.Invoke(this, new FlushPerformedEventArgs(serverId, true));
            }
            catch (CommunicationException ce)
            {
                Log.Warn(ce);
            }
            catch (DatabaseObjectVersionInvalidException)
            {
                ForceRefresh(serverId);
            }
            finally
            {
                // Clearing the in-progress mark in finally keeps a failed flush from blocking
                // later flushes for this server.
                lock (flushInProgress)
                {
                    flushInProgress.Remove(serverId);
                }
            }

            // flushAgain is checked under the flushInProgress lock, the one its entries are added
            // under.
            bool again;
            lock (flushInProgress)
            {
                again = flushAgain.Contains(serverId);
                if (again)
                {
                    flushAgain.Remove(serverId);
                }
            }

            // A single replay covers any number of requests that arrived during the run.
            if (again)
            {
                FlushAsync(serverId).FailOnFaulted();
            }
        }

        /// <summary>
        /// Sets Version to -1 on every cached frame of the server, walking container layout items
        /// recursively, then queues a new flush; because this runs from the catch while the server
        /// is still in flushInProgress, that flush may instead be recorded in flushAgain and
        /// replayed by the check at the end.
        /// </summary>
        private  void ForceRefresh(ServerId serverId)
        {
            lock (roots)
            {
                var root =roots.FirstOrDefault(r => r.ServerId == serverId);
                if (root != null)
                {
                    ClearVersionNumber(root);
                }
            }

            FlushAsync(serverId).FailOnFaulted();
        }

        private static void ClearVersionNumber(ViewFrame view)
        {
            if (view == null)
            {
                return;
            }

            view.Version = -1;
            var cvf = view as ContainerViewFrame;
            if (cvf == null)
            {
                return;
            }

            foreach (var item in cvf.LayoutItems)
            {
                ClearVersionNumber(item.ViewFrame);
            }
        }

        private void CameraCacheServiceOnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            FlushAsync( e.ServerId).FailOnFaulted();
        }

        /// <summary>
        /// View change events cause a reload only once the camera cache reports this server as
        /// flushed.
        /// </summary>
        private void HandleViewEvent(ViewEventArgs e)
        {
            if (!cameraCacheService.IsFlushedOnServer(e.ServerId))
            {
                return;
            }

            FlushAsync(e.ServerId).FailOnFaulted();
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only a transition to Connected reloads, and again only after the camera cache has
            // flushed this server.
            if (e.CurrentState == ServerConnectionState.Connected)
            {
                if (!cameraCacheService.IsFlushedOnServer(e.ServerId))
                {
                    return;
                }

                FlushAsync(e.ServerId).FailOnFaulted();
            }
        }

        /// <summary>
        /// Forgets the flush flag and moves each removed server's root to removedRoots, or discards
        /// it after Clear, then raises FlushPerformed with false for every removed server id, even
        /// one that had no root.
        /// </summary>
        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            lock (isFlushedDictionary)
            {
                foreach (var serverId in e.ServerIds)
                {
                    isFlushedDictionary.Remove(serverId);
                }
            }

            lock (roots)
            {
                foreach (var serverId in e.ServerIds)
                {
                    var root = roots.FirstOrDefault(r => r.ServerId == serverId);
                    if (root != null)
                    {
                        roots.Remove(root);
                        if (!isCleared)
                        {
                            removedRoots.Add(root);
                        }
                    }
                }
            }

            foreach (var serverId in e.ServerIds)
            {
                FlushPerformed?.Invoke(this, new FlushPerformedEventArgs(serverId, false));
            }
        }

        /// <summary>
        /// Resets isCleared, restores any stored root for each added server and registers it as not
        /// yet flushed, without starting a flush; Dictionary.Add throws if a server id is already
        /// registered.
        /// </summary>
        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            lock (roots)
            {
                isCleared = false;
                foreach (var serverId in e.ServerIds)
                {
                    var root = removedRoots.FirstOrDefault(r => r.ServerId == serverId);
                    if (root != null)
                    {
                        roots.Add(root);
                        removedRoots.Remove(root);
                    }
                }
            }

            lock (isFlushedDictionary)
            {
                foreach (var serverId in e.ServerIds)
                {
                    isFlushedDictionary.Add(serverId, false);
                }
            }
        }
    }
}
