/*
 * Keeps one shared tag tree with two roots: an "all" node with a warning group child, and a tag
 * root whose children are DeviceTag composites. The composites merge same-named tags across the
 * connected servers. AddServerAsync fetches a server's tags and reconciles the tree, and
 * RemoveServerAsync strips that server's DTOs from it. After Initialize subscribes, change and
 * device-removal messages are applied as they arrive. Every tree change is dispatched to the UI
 * thread at Background priority. Each dispatched action checks connectedServers again, because a
 * server may drop while work is queued. numberOfPendingChanges counts queued change batches so
 * that TagsChanged can report whether more are coming.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using CA.Core.Collections;
using Client.Management.Common.AggregatedCache;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.Core.DependencyInjection;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    [SingleInstance]
    internal class TagCache : ITagCache, IAggregatedCache
    {
        /// <summary>
        /// Order matters: CustomTagsRootNode reads the last root, so the tag root must stay last.
        /// </summary>
        private readonly ObservableCollection<Node> rootNodes = new ObservableCollection<Node>();
        /// <summary>
        /// A concurrent set, because it is changed by server calls and read inside actions running
        /// on the UI thread.
        /// </summary>
        private readonly ConcurrentSet<ServerId> connectedServers = new ConcurrentSet<ServerId>();

        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IDeviceTagFacade deviceTagFacade;
        /// <summary>
        /// Changed only through Interlocked; it counts change batches queued but not yet applied.
        /// </summary>
        private int numberOfPendingChanges;

        public TagCache(IEventMessenger eventMessenger, IDispatcherService dispatcherService, IDeviceTagFacade deviceTagFacade)
        {
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.deviceTagFacade = deviceTagFacade;
            CreateStaticNodes();
        }

        public event EventHandler<TagsChangedEventArgs> TagsChanged;

        public ObservableCollection<Node> RootNodes
        {
            get
            {
                return rootNodes;
            }
        }

        /// <summary>
        /// This depends on CreateStaticNodes adding the tag root after the "all" node.
        /// </summary>
        private Node CustomTagsRootNode
        {
            get
            {
                return rootNodes.Last();
            }
        }

        public void Initialize()
        {
            eventMessenger.Subscribe<DeviceTagsChangedEventArgs>(HandleDeviceTagsChanged);
            eventMessenger.Subscribe<DevicesRemovedEventArgs>(HandleDeviceRemoved);
        }

        /// <summary>
        /// The server joins the set before the fetch, so the UI-thread check below passes unless
        /// the server was removed during the await. On a CommunicationException the server stays in
        /// the set with none of its tags loaded.
        /// </summary>
        public async Task AddServerAsync(ServerId serverId)
        {
            Log.Info("Added {0}", serverId);
            connectedServers.TryAdd(serverId);

            IEnumerable<DeviceTagDto> retrievedTags;
            try
            {
                retrievedTags = await deviceTagFacade.GetAllDeviceTagsAsync(serverId, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn(e);
                return;
            }

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                if (!connectedServers.Contains(serverId))
                {
                    return;
                }

                // For each composite, the first DTO from this server is taken, and it is kept for
                // deletion when no fetched tag has its name. Example: "Lobby" holds a DTO from
                // server A, and A's fetched list has no "Lobby", so that DTO is deleted.
                // Composites without an A DTO are skipped.
                var tagsToDelete = CustomTagsRootNode.Children
                    .Select(compositeTag => compositeTag.TagIds.FirstOrDefault(tag => tag.ServerId == (Guid)serverId))
                    .Where(compositeTag => compositeTag != null)
                    .Where(tag => !retrievedTags.Contains(newTag => newTag.Name == tag.Name))
                    .ToList();

                foreach (var tag in tagsToDelete)
                {
                    DeleteTag(tag);
                }

                // The stale entries are deleted before the fetched tags are merged in.
                foreach (var deviceTag in retrievedTags)
                {
                    CreateOrUpdateCompositeTag(deviceTag);
                }
            }, DispatcherPriority.Background);
        }

        public async Task RemoveServerAsync(ServerId serverId)
        {
            Log.Info("Removed {0}", serverId);
            // The server leaves the set before the dispatch, so change batches still queued for it
            // are ignored.
            connectedServers.TryRemove(serverId);

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // The first DTO of this server is taken from each composite, and DeleteTag drops
                // any composite that ends up empty.
                var tagsToDelete = CustomTagsRootNode.Children
                    .Select(compositeTag => compositeTag.TagIds.FirstOrDefault(tag => tag.ServerId == (Guid)serverId))
                    .Where(compositeTag => compositeTag != null)
                    .ToList();

                foreach (var tag in tagsToDelete)
                {
                    DeleteTag(tag);
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// The server is only dropped from the set. The tree keeps its tags, and change messages
        /// from the server are ignored until it is added again.
        /// </summary>
        public Task NotifyServerReconnectingAsync(ServerId serverId)
        {
            Log.Info("Reconnecting to {0}", serverId);
            connectedServers.TryRemove(serverId);
            return TaskBuilder.FromIsCompleted();
        }

        /// <summary>
        /// Only users with CanManageSystem get this cache.
        /// </summary>
        public bool HasPermission(TotalUserPermissionsDto totalPermissions)
        {
            return totalPermissions.CanManageSystem;
        }

        protected virtual void OnTagsChanged(TagsChangedEventArgs e)
        {
            RaiseEvent(TagsChanged, e);
        }

        private void HandleDeviceTagsChanged(DeviceTagsChangedEventArgs e)
        {
            // The counter is raised on the calling thread before queuing. Example: two batches are
            // queued, so the counter is 2. The first finishes at 1 and raises HasPendingChanges
            // true, and the second finishes at 0 and raises false.
            Interlocked.Increment(ref numberOfPendingChanges);

            dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                if (!connectedServers.Contains(e.ServerId))
                {
                    // A batch for a server no longer connected still decrements the counter, but
                    // it raises no event.
                    Interlocked.Decrement(ref numberOfPendingChanges);
                    return;
                }

                foreach (var change in e.Changes)
                {
                    switch (change.Modification)
                    {
                        case DatabaseModification.Created:
                            Log.Debug("Device tag changed event: Created");
                            CreateOrUpdateCompositeTag(change.DeviceTag);
                            break;
                        case DatabaseModification.Updated:
                            Log.Debug("Device tag changed event: Updated");
                            // Updated looks up the composite by server and Id. If none holds the
                            // tag, UpdateCompositeTag receives null and does nothing.
                            DeviceTag compositeTag = FindCompositeTag(change.DeviceTag);
                            UpdateCompositeTag(compositeTag, change.DeviceTag);
                            break;
                        case DatabaseModification.Deleted:
                            Log.Debug("Device tag changed event: Deleted");
                            DeleteTag(change.DeviceTag);
                            break;
                        default:
                            throw Asserter.FailException("Unknown modification: {0}", change.Modification);
                    }
                }

                bool hasPendingChanges = Interlocked.Decrement(ref numberOfPendingChanges) > 0;
                OnTagsChanged(new TagsChangedEventArgs(hasPendingChanges));
            }, DispatcherPriority.Background).FailOnFaulted();
        }

        /// <summary>
        /// Dispatched to the UI thread like the other tree changes. DeviceIds is replaced with
        /// a new list instead of being modified in place.
        /// </summary>
        private void HandleDeviceRemoved(DevicesRemovedEventArgs e)
        {
            // For each removed device, every DTO under the tag root that lists its id, compared by
            // id.Id, gets a new list without it. Composites stay even if their device lists become
            // empty.
            dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                foreach (var id in e.DeviceIds)
                {
                    foreach (var tag in CustomTagsRootNode.Children.SelectMany(tag => tag.TagIds))
                    {
                        if (tag.DeviceIds.Contains(id.Id))
                        {
                            List<int> ids = tag.DeviceIds.ToList();
                            ids.Remove(id.Id);
                            tag.DeviceIds = ids;
                        }
                    }
                }
            }, DispatcherPriority.Background).FailOnFaulted();
        }

        private void CreateOrUpdateCompositeTag(DeviceTagDto deviceTag)
        {
            // Composites are found by Name, so tags of the same name from different servers merge
            // into one node.
            Node compositeTag = CustomTagsRootNode.Children.FirstOrDefault(tag => tag.Name == deviceTag.Name);

            if (compositeTag == null)
            {
                CreateCompositeTag(deviceTag);
            }
            else
            {
                UpdateCompositeTag(compositeTag, deviceTag);
            }
        }

        private void CreateCompositeTag(DeviceTagDto deviceTag)
        {
            var tag = new DeviceTag(deviceTag);
            Log.Debug("Creating composite tag '{0}' with ID '{1}'; Nbr devices: {2}", tag.Name, tag.TagIds.First().Id, tag.TagIds.First().DeviceIds.Count);
            CustomTagsRootNode.Children.Add(tag);
        }

        /// <summary>
        /// A null composite is ignored. A DTO with an unseen server and Id pair is appended. An
        /// existing one is replaced only when the incoming Version is strictly greater: a stored
        /// version of 3 with an update of 3 is ignored, and an update of 4 replaces it. The
        /// replaced entry moves to the end of TagIds, and the composite takes the new name.
        /// </summary>
        private static void UpdateCompositeTag(Node compositeTag, DeviceTagDto updatedTag)
        {
            if (compositeTag == null)
            {
                return;
            }

            DeviceTagDto dto = compositeTag.TagIds.FirstOrDefault(tagDto => updatedTag.ServerId == tagDto.ServerId && updatedTag.Id == tagDto.Id);
            if (dto == null)
            {
                // Add the new dto without deleting existing ones. There will only exist one dto if coming from remoting event (Create or Update), but several in case of GetAllDeviceTags is called.
                Log.Debug("Updating composite tag '{0}' with new ID '{1}'; Nbr devices: {2}", compositeTag.Name, updatedTag.Id, updatedTag.DeviceIds.Count);
                compositeTag.TagIds.Add(updatedTag);
                return;
            }

            if (updatedTag.Version > dto.Version)
            {
                Log.Debug("Updating composite tag '{0}' with existing ID '{1}'; Nbr devices: {2}", compositeTag.Name, updatedTag.Id, updatedTag.DeviceIds.Count);
                compositeTag.TagIds.Remove(dto);
                compositeTag.TagIds.Add(updatedTag);
                compositeTag.Name = updatedTag.Name;
            }
        }

        /// <summary>
        /// Only the matching DTO is removed. The composite leaves the tree once it has no DTOs
        /// left. Example: "Lobby" holds DTOs from A and B, so deleting A's keeps it with B.
        /// </summary>
        private void DeleteTag(DeviceTagDto deviceTag)
        {
            DeviceTag compositeTag = FindCompositeTag(deviceTag);
            if (compositeTag != null)
            {
                compositeTag.Remove(deviceTag);
                if (!compositeTag.TagIds.Any())
                {
                    Log.Debug("Deleting composite tag '{0}'", compositeTag.Name);
                    CustomTagsRootNode.Children.Remove(compositeTag);
                }
            }
        }

        private DeviceTag FindCompositeTag(DeviceTagDto deviceTag)
        {
            // Only DeviceTag children are searched, matched by server and Id.
            return CustomTagsRootNode.Children.OfType<DeviceTag>().FirstOrDefault(tag => tag.Contains(deviceTag));
        }

        /// <summary>
        /// The tag root is a DeviceTag with no DTOs, flagged static and part of the device tags,
        /// which is what NodeTreeViewModel's tag search matches. It is added last, as
        /// CustomTagsRootNode requires.
        /// </summary>
        private void CreateStaticNodes()
        {
            Node allTagsNode = new Node
            {
                Name = Resources.Group_All,
                IsStatic = true
            };
            
            WarningGroup warningGroup = new WarningGroup
            {
                Name = Resources.Group_WarningsErrors,
                IsStatic = true
            };
            allTagsNode.Children.Add(warningGroup);

            DeviceTag tagsRootNode = new DeviceTag
            {
                Name = Resources.CameraTag_Root,
                IsStatic = true,
                IsPartOfDeviceTags = true
            };
            RootNodes.Add(allTagsNode);
            RootNodes.Add(tagsRootNode);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            // The handler arrives as a parameter, so the null check and the call use the same
            // delegate even if subscribers change in between.
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }
    }

    /// <summary>
    /// HasPendingChanges is true when further change batches were still queued when this one
    /// finished.
    /// </summary>
    public class TagsChangedEventArgs : EventArgs
    {
        public TagsChangedEventArgs(bool hasPendingChanges)
        {
            HasPendingChanges = hasPendingChanges;
        }

        public bool HasPendingChanges { get; private set; }
    }
}
