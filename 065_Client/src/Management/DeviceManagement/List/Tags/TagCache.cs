/*
 * Keeps the device tag tree shown in the client. The tree has two fixed root nodes, and custom
 * tags are children of the last one; each child is a composite that merges same-named tags from
 * several servers. Server lifecycle calls and messenger events for tag and device changes change
 * the tree only on the UI thread, through the dispatcher. A shared set of connected servers lets
 * queued UI work discard results for servers that left in the meantime. A pending-change counter
 * tells TagsChanged subscribers whether more batches are still queued, and Initialize must be
 * called before messenger events are handled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CA.Core.Collections;
using Client.Management.Common.AggregatedCache;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Devices;
using CA.Core.Threading;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Windows.Threading;
using System.ServiceModel;
using Telvonex.Core;


namespace Client.Management.DeviceManagement.List.Tags
{
    [SingleInstance]
    class TagCache : ITagCache
    {
        public TagCache(IEventMessenger eventMessenger, IDispatcherService dispatcherService, IDeviceTagFacade deviceTagFacade)
        {
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.deviceTagFacade = deviceTagFacade;

            // Builds the fixed root nodes first, because CustomTagsRootNode reads the last root
            // node and every tag operation depends on it.
            CreateStaticNodes();
        }

        public ObservableCollection<Node> RootNodes => rootNodes;
        /// <summary>
        /// Relies on CreateStaticNodes adding the tags root last; any root node added after it
        /// would redirect every custom-tag operation.
        /// </summary>
        private Node CustomTagsRootNode => rootNodes.Last();

        /// <summary>
        /// Subscriptions happen here rather than in the constructor, so tag and device events are
        /// handled only after the owner calls this.
        /// </summary>
        public void Initialize()
        {
            eventMessenger.Subscribe<DeviceTagsChangedEventArgs>(HandleDeviceTagsChanged);
            eventMessenger.Subscribe<DevicesRemovedEventArgs>(HandleDeviceRemoved);
        }

        public async Task AddServerAsync(ServerId serverId)
        {
            Log.Info("Added {0}", serverId);
            // The server is marked connected before the fetch, so a RemoveServerAsync or reconnect
            // notice that arrives during the await can clear it and make the UI step below bail
            // out.
            connectedServers.TryAdd(serverId);

            IEnumerable<DeviceTagDto> retrievedTags;
            try
            {
                var tags = await deviceTagFacade.GetAllDeviceTagsAsync(serverId, CancellationToken.None);
                retrievedTags = tags;
            }
            catch (CommunicationException exception)
            {
                // On a communication failure the server stays in the connected set, but its tags
                // are neither loaded nor reconciled.
                Log.Warn(exception);
                return;
            }

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // Skips the merge if the server was removed or started reconnecting while the
                // fetch or dispatch was pending.
                if (!connectedServers.Contains(serverId))
                {
                    return;
                }

                // Finds this server's entries whose name is missing from the fetch. For example,
                // if composite 'Lobby' holds an entry from this server but the fetched list has no
                // 'Lobby', that entry is deleted, and the composite goes too if no other server
                // contributes to it.
                var obsoleteTags = CustomTagsRootNode.Children.Select(tag =>
                        tag.TagIds.FirstOrDefault(id => id.ServerId == (Guid)serverId))
                    .Where(tag => tag != null)
                    .Where(tag => !retrievedTags.Contains(newTag => newTag.Name == tag.Name))
                    .ToList();

                foreach (var obsoleteTag in obsoleteTags)
                {
                    DeleteTag(obsoleteTag);
                }

                // Adds or merges each fetched tag by name; an existing entry is replaced only when
                // the fetched version is newer.
                foreach (DeviceTagDto tag in retrievedTags)
                {
                    CreateOrUpdateCompositeTag(tag);
                }
            }, DispatcherPriority.Background);
        }

        public async Task RemoveServerAsync(ServerId serverId)
        {
            Log.Info("Removed {0}", serverId);

            // Removed before dispatching, so queued event work for this server is skipped from now
            // on.
            connectedServers.TryRemove(serverId);

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // Collects this server's entry from each composite; deleting them drops every
                // composite that held entries from no other server.
                var tags = CustomTagsRootNode.Children.Select(compositeTag =>
                        compositeTag.TagIds.FirstOrDefault(tag => tag.ServerId == (Guid)serverId))
                    .Where(compositeTag => compositeTag != null)
                    .ToList();

                foreach (DeviceTagDto deviceTag in tags)
                {
                    DeleteTag(deviceTag);
                }
            }, DispatcherPriority.Background);
        }
        public Task NotifyServerReconnectingAsync(ServerId serverId)
        {
            Log.Info("Reconnecting to {0}", serverId);
            // Only stops event processing for the server; its tags stay in the tree until
            // AddServerAsync reconciles them after reconnecting.
            connectedServers.TryRemove(serverId);
            return TaskBuilder.FromIsCompleted();
        }

        public bool HasPermission(TotalUserPermissionsDto totalPermissions) => totalPermissions.CanManageSystem;

        protected virtual void OnTagsChanged(TagsChangedEventArgs e)
        {
            RaiseEvent(TagsChanged, e);
        }

        private void HandleDeviceTagsChanged(DeviceTagsChangedEventArgs e)
        {
            // Counted before dispatch, so that while several batches are queued each handled batch
            // can tell whether later ones are still waiting.
            Interlocked.Increment(ref numberOfPendingChanges);

            dispatcherService
                .DispatchOnUIThreadAsync(() =>
                {
                    // Ignores changes from servers not currently connected; the counter is still
                    // decremented, but no TagsChanged is raised for this batch.
                    if (!connectedServers.Contains(e.ServerId))
                    {
                        Interlocked.Decrement(ref numberOfPendingChanges);
                        return;
                    }

                    foreach (var change in e.Changes)
                    {
                        switch (change.Modification)
                        {
                            case DatabaseModification.Create:
                                Log.Debug("Device tag changed event: Created");
                                CreateOrUpdateCompositeTag(change.DeviceTag);
                                break;
                            case DatabaseModification.Update:
                                Log.Debug("Device tag changed event: Updated");
                                // An update for a tag found in no composite is ignored, because
                                // UpdateCompositeTag returns on null.
                                UpdateCompositeTag(FindCompositeTag(change.DeviceTag), change.DeviceTag);
                                break;
                            case DatabaseModification.Delete:
                                Log.Debug("Device tag changed event: Deleted");
                                DeleteTag(change.DeviceTag);
                                break;
                            default:
                                throw Asserter.FailException(
                                    "Unknown modification: {0}", change.Modification);
                        }
                    }

                    // With three batches queued, the counter goes 3, 2, 1, 0 as they run, so only
                    // the last one raises TagsChanged with HasPendingChanges false.
                    bool hasPendingChanges = Interlocked.Decrement(ref numberOfPendingChanges) > 0;
                    OnTagsChanged(new(hasPendingChanges));
                }, DispatcherPriority.Background).CrashOnFaulted();
        }

        private void HandleDeviceRemoved(DevicesRemovedEventArgs e)
        {
            dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                foreach (var removedDevice in e.DeviceIds)
                {
                    // Scans every entry of every composite regardless of server. Each entry that
                    // holds the removed device gets a new id list without it, and no TagsChanged
                    // is raised.
                    foreach (var tag in CustomTagsRootNode.Children.SelectMany(tag => tag.TagIds))
                    {
                        if (tag.DeviceIds.Contains(removedDevice.Id))
                        {
                            var newDeviceIds = tag.DeviceIds.ToList();
                            newDeviceIds.Remove(removedDevice.Id);
                            tag.DeviceIds = newDeviceIds;
                        }
                    }
                }
            }, DispatcherPriority.Background).CrashOnFaulted();
        }

        private void CreateOrUpdateCompositeTag(DeviceTagDto deviceTag)
        {
            // Matching is by name, so tags with the same name on different servers end up in one
            // composite.
            var existingCompositeTag = CustomTagsRootNode.Children.FirstOrDefault(
                tag => tag.Name == deviceTag.Name);

            if (existingCompositeTag == null)
            {
                CreateCompositeTag(deviceTag);
            }
            else
            {
                UpdateCompositeTag(existingCompositeTag, deviceTag);
            }
        }

        private void CreateCompositeTag(DeviceTagDto deviceTag)
        {
            var compositeTag = new DeviceTag(deviceTag);
            Log.Debug(
                "Creating composite tag '{0}' with ID '{1}'; Nbr devices: {2}",
                compositeTag.Name, compositeTag.TagIds.First().Id, compositeTag.TagIds.First().DeviceIds.Count);
            CustomTagsRootNode.Children.Add(compositeTag);
        }

        private static void UpdateCompositeTag(Node? compositeTag, DeviceTagDto updatedTag)
        {
            if (compositeTag == null)
            {
                return;
            }

            // An entry is identified by both its server and its tag id.
            var existingTag = compositeTag.TagIds.FirstOrDefault(
                dto => updatedTag.ServerId == dto.ServerId && updatedTag.Id == dto.Id);

            if (existingTag == null)
            {
                // No entry from this server yet, so the tag is appended; for example, a second
                // server's 'Lobby' joins the existing 'Lobby' composite.
                Log.Debug(
                    "Updating composite tag '{0}' with new ID '{1}'; Nbr devices: {2}",
                    compositeTag.Name, updatedTag.Id, updatedTag.DeviceIds.Count);
                compositeTag.TagIds.Add(updatedTag);
            }
            else if (updatedTag.Version > existingTag.Version)
            {
                // Only a strictly newer version replaces the entry: an existing version 3 ignores
                // an update with version 3 but takes one with version 4, which also renames the
                // composite for all its servers.
                Log.Debug(
                    "Updating composite tag '{0}' with existing ID '{1}'; Nbr devices: {2}",
                    compositeTag.Name, updatedTag.Id, updatedTag.DeviceIds.Count);
                compositeTag.TagIds.Remove(existingTag);
                compositeTag.TagIds.Add(updatedTag);
                compositeTag.Name = updatedTag.Name;
            }
        }

        private void DeleteTag(DeviceTagDto deviceTag)
        {
            var compositeTag = FindCompositeTag(deviceTag);

            if (compositeTag != null)
            {
                // The composite removes the entry itself; the composite is then dropped from the
                // tree once it holds no entries.
                compositeTag.Remove(deviceTag);

                if (!compositeTag.TagIds.Any())
                {
                    Log.Debug("Deleting composite tag '{0}'", compositeTag.Name);
                    CustomTagsRootNode.Children.Remove(compositeTag);
                }
            }
        }

        /// <summary>
        /// Returns the first custom child that is a DeviceTag whose Contains accepts the DTO, or
        /// null.
        /// </summary>
        private DeviceTag? FindCompositeTag(DeviceTagDto deviceTag) =>
            CustomTagsRootNode.Children.OfType<DeviceTag>().FirstOrDefault(tag => tag.Contains(deviceTag));

        private void CreateStaticNodes()
        {
            // The 'all' node carries the warnings and errors group as its child.
            var all = new Node { Name = Resources.Group_All, IsStatic = true };
            var warningGroup = new WarningGroup { Name = Properties.Resources.Group_WarningsErrors, IsStatic = true };
            all.Children.Add(warningGroup);

            var tagsRoot = new DeviceTag
            {
                Name = Properties.Resources.CameraTag_Root,
                IsStatic = true,
                IsPartOfDeviceTags = true
            };

            // Order matters: the tags root must be added last for CustomTagsRootNode.
            RootNodes.Add(all);
            RootNodes.Add(tagsRoot);
        }

        private void RaiseEvent<T>(EventHandler<T>? eventHandler, T eventArgs) where T : EventArgs
        {
            // With no subscribers, nothing is raised.
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

        public event EventHandler<TagsChangedEventArgs>? TagsChanged;

        /// <summary>
        /// Incremented where device tag events arrive and decremented on the UI thread, hence the
        /// Interlocked calls.
        /// </summary>
        private int numberOfPendingChanges;

        private readonly ObservableCollection<Node> rootNodes = new();
        /// <summary>
        /// Written by the async server calls and read on the UI thread, so a concurrent set is
        /// used.
        /// </summary>
        private readonly ConcurrentSet<ServerId> connectedServers = new();

        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IDeviceTagFacade deviceTagFacade;
    }
}
