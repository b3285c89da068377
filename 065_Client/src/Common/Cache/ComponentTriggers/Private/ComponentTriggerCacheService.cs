/*
 * Keeps an in-memory copy of component trigger groups and component triggers, each tagged with the
 * server it came from, and raises change events when that copy changes. A full per-server refresh
 * runs through the FlushInternalAsync override, which reconciles the cached lists against what the
 * facade returns. Between refreshes, messages from the event messenger add, update or remove
 * single items, and component-level messages fall back to a full refresh of that server. The two
 * lists sit in separate Guard instances, and each change event is raised after the guarded
 * callback has returned. Start attaches the message handlers, and Stop detaches the same ones.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using CA.Core.Localization;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.Cache.ComponentTriggers.Data;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Services.ComponentTriggers;
using WindowsClientApi.Services.ComponentTriggers.Dtos;
using WindowsClientApi.Services.Components;
using ServerIdDto = WindowsClientApi.Common.ServerManagement.ServerIdDto;
using System.Linq;
using Newtonsoft.Json;

namespace Client.Common.Cache.ComponentTriggers.Private
{
    [SingleInstance]
    internal class ComponentTriggerCacheService : AggregatedCacheServiceBase, IComponentTriggerCacheService
    {
        /// <summary>
        /// Raised with the triggers that were added, updated or removed. A flush reports all three
        /// kinds in one list, while a single-item message reports one trigger, and the args do not
        /// say which kind each item is.
        /// </summary>
        public event EventHandler<ComponentTriggersEventArgs> ComponentTriggersChanged;
        /// <summary>
        /// Raised with the groups that were added, updated or removed, in the same way as
        /// ComponentTriggersChanged.
        /// </summary>
        public event EventHandler<ComponentTriggerGroupsEventArgs> ComponentTriggerGroupsChanged;

        /// <summary>
        /// Supplies both the per-server lists used by a flush and the single items fetched after an
        /// add or update message.
        /// </summary>
        private readonly IComponentTriggerFacade componentTriggerFacade;
        private readonly ILocalizationService localizationService;
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Cached triggers of all servers in one shared list. Items are matched by server,
        /// component, group and trigger id, and matched items are updated in place rather than
        /// replaced.
        /// </summary>
        private readonly Guard<List<ComponentTrigger>> componentTriggers = new Guard<List<ComponentTrigger>>();
        /// <summary>
        /// Cached groups of all servers in one shared list, matched by server, component and group
        /// id.
        /// </summary>
        private readonly Guard<List<ComponentTriggerGroup>> componentTriggerGroups = new Guard<List<ComponentTriggerGroup>>();

        public ComponentTriggerCacheService(IServerInformationService serverInformationService,
            IComponentTriggerFacade componentTriggerFacade, ILocalizationService localizationService,
            IEventMessenger eventMessenger,
            Func<ServerCacheInfo> cacheInfoProvider)
            : base(serverInformationService, cacheInfoProvider)
        {
            this.componentTriggerFacade = componentTriggerFacade;
            this.localizationService = localizationService;
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Subscriptions are made after base.Start, so no message is handled before the base start
        /// has returned. Each subscription has a matching unsubscribe in Stop that uses the same
        /// method group.
        /// </summary>
        public override void Start()
        {
            base.Start();

            eventMessenger.Subscribe<ComponentTriggerGroupAddedEventArgs>(OnComponentTriggerGroupAdded);
            eventMessenger.Subscribe<ComponentTriggerGroupUpdatedEventArgs>(OnComponentTriggerGroupUpdated);
            eventMessenger.Subscribe<ComponentTriggerGroupRemovedEventArgs>(OnComponentTriggerGroupRemoved);
            eventMessenger.Subscribe<ComponentTriggerAddedEventArgs>(OnComponentTriggerAdded);
            eventMessenger.Subscribe<ComponentTriggerUpdatedEventArgs>(OnComponentTriggerUpdated);
            eventMessenger.Subscribe<ComponentTriggerRemovedEventArgs>(OnComponentTriggerRemoved);

            eventMessenger.Subscribe<ComponentRemovedEventArgs>(OnComponentRemoved);
            eventMessenger.Subscribe<ComponentUpdatedEventArgs>(OnComponentUpdated);
        }

        /// <summary>
        /// Detaches the same eight message types that Start attached. The cached lists are left as
        /// they are, so emptying them is the separate Clear step.
        /// </summary>
        public override void Stop()
        {
            base.Stop();

            eventMessenger.Unsubscribe<ComponentTriggerGroupAddedEventArgs>(OnComponentTriggerGroupAdded);
            eventMessenger.Unsubscribe<ComponentTriggerGroupUpdatedEventArgs>(OnComponentTriggerGroupUpdated);
            eventMessenger.Unsubscribe<ComponentTriggerGroupRemovedEventArgs>(OnComponentTriggerGroupRemoved);
            eventMessenger.Unsubscribe<ComponentTriggerAddedEventArgs>(OnComponentTriggerAdded);
            eventMessenger.Unsubscribe<ComponentTriggerUpdatedEventArgs>(OnComponentTriggerUpdated);
            eventMessenger.Unsubscribe<ComponentTriggerRemovedEventArgs>(OnComponentTriggerRemoved);

            eventMessenger.Unsubscribe<ComponentRemovedEventArgs>(OnComponentRemoved);
            eventMessenger.Unsubscribe<ComponentUpdatedEventArgs>(OnComponentUpdated);
        }

        /// <summary>
        /// Empties both lists without raising ComponentTriggersChanged or
        /// ComponentTriggerGroupsChanged, so listeners holding earlier results are not told about
        /// the reset.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            componentTriggers.Write(triggers => triggers.Clear());
            componentTriggerGroups.Write(groups => groups.Clear());
        }

        public IReadOnlyList<ComponentTrigger> GetComponentTriggers(Func<ComponentTrigger, bool> filter = null)
        {
            // A filter builds a new list under the read guard; with no filter a copy of the
            // guarded list is returned.
            return componentTriggers.Read(triggers => filter != null ? triggers.Where(filter).ToList() : triggers.ToList());
        }

        /// <summary>
        /// Works like GetComponentTriggers. The caller gets its own list, but its items are the
        /// cached objects, which later flushes and update messages change in place.
        /// </summary>
        public IReadOnlyList<ComponentTriggerGroup> GetComponentTriggerGroups(Func<ComponentTriggerGroup, bool> filter = null)
        {
            return componentTriggerGroups.Read(groups => filter != null ? groups.Where(filter).ToList() : groups.ToList());
        }

        /// <summary>
        /// Reads the language setting once, so the groups and triggers of one refresh are fetched
        /// in the same language. Groups are refreshed and their event raised before triggers are
        /// fetched, so a groups listener runs while the trigger list still holds the previous
        /// state. If the group fetch throws, the trigger refresh does not run.
        /// </summary>
        protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            string languageCode = localizationService.GetLanguageCodeSetting();
            await FlushTriggerGroupsAsync(serverId, languageCode, ct);
            await FlushTriggersAsync(serverId, languageCode, ct);
        }

        /// <summary>
        /// Drops every group and trigger of the removed server. Each list is changed under its own
        /// guard and gets its own event, which is raised only if something was removed. Groups go
        /// first.
        /// </summary>
        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);

            List<ComponentTriggerGroup> removedGroups = new List<ComponentTriggerGroup>();
            componentTriggerGroups.Write(groups =>
            {
                // The matches are copied with ToList before removal, because removing from the
                // list while still enumerating a Where query over it would throw.
                removedGroups = groups.Where(a => a.ServerId == serverId).ToList();
                foreach (var group in removedGroups)
                {
                    groups.Remove(group);
                }
            });

            if (removedGroups.Count > 0)
            {
                ComponentTriggerGroupsChanged?.Invoke(this, new ComponentTriggerGroupsEventArgs(removedGroups));
            }

            List<ComponentTrigger> removedTriggers = new List<ComponentTrigger>();
            componentTriggers.Write(triggers =>
            {
                removedTriggers = triggers.Where(a => a.ServerId == serverId).ToList();
                foreach (var trigger in removedTriggers)
                {
                    triggers.Remove(trigger);
                }
            });

            if (removedTriggers.Count > 0)
            {
                ComponentTriggersChanged?.Invoke(this, new ComponentTriggersEventArgs(removedTriggers));
            }
        }

        /// <summary>
        /// Reconciles one server's cached groups with that server's current list. The server's
        /// cached groups start as removal candidates. A received group that matches a candidate by
        /// server, component and group id updates it in place and stops being a candidate; an
        /// unmatched group is appended; candidates left at the end are dropped. Example: the cache
        /// holds A and B for the server and the server returns B and C, so C is added, B is
        /// updated, A is removed, and one event carries C, B, A.
        /// </summary>
        private async Task FlushTriggerGroupsAsync(ServerId serverId, string languageCode, CancellationToken ct)
        {
            IReadOnlyList<ComponentTriggerGroupDto> dtos = await componentTriggerFacade.GetComponentTriggerGroupsAsync(
                new ServerIdDto(serverId), languageCode, ct);
            // These converted objects are appended only for unmatched keys. For matched keys they
            // only pass their values to the cached object.
            IReadOnlyList<ComponentTriggerGroup> groups = dtos.Convert(Converter.ConvertDtoToComponentTriggerGroup);
            // Logs only the identifying keys, not the full groups.
            Log.Debug(
                $"Component trigger groups received from servers:\r\n{JsonConvert.SerializeObject(groups.Select(x => new { x.ServerId, x.ComponentId, x.ComponentTriggerGroupId }))}");

            List<ComponentTriggerGroup> addedGroups = new List<ComponentTriggerGroup>();
            List<ComponentTriggerGroup> updatedGroups = new List<ComponentTriggerGroup>();
            List<ComponentTriggerGroup> removedGroups = new List<ComponentTriggerGroup>();

            componentTriggerGroups.Write(allGroups =>
            {
                // Only this server's entries become candidates, so groups of other servers in the
                // shared list are untouched.
                removedGroups = allGroups.Where(p => serverId == p.ServerId).ToList();
                foreach (var group in groups)
                {
                    // A received group whose key was already consumed by an earlier received group
                    // finds no candidate, so it is appended as another entry.
                    var groupPresentInCache = removedGroups.FirstOrDefault(x =>
                        x.ServerId == group.ServerId && x.ComponentId == group.ComponentId &&
                        x.ComponentTriggerGroupId == group.ComponentTriggerGroupId);
                    if (groupPresentInCache == null)
                    {
                        allGroups.Add(group);
                        addedGroups.Add(group);
                    }
                    else
                    {
                        // Updating the existing object instead of swapping in the new one keeps
                        // the items in lists returned earlier by GetComponentTriggerGroups
                        // current.
                        groupPresentInCache.Update(group);
                        updatedGroups.Add(groupPresentInCache);
                        removedGroups.Remove(groupPresentInCache);
                    }
                }

                foreach (var group in removedGroups)
                {
                    allGroups.Remove(group);
                }
            });
            // Every matched group counts as updated whether or not its values changed. The event
            // therefore fires whenever the server returns at least one group or a cached group was
            // dropped.
            if (addedGroups.Count > 0 || updatedGroups.Count > 0 || removedGroups.Count > 0)
            {
                List<ComponentTriggerGroup> allGroups = new List<ComponentTriggerGroup>(addedGroups
                    .Concat(updatedGroups)
                    .Concat(removedGroups));
                ComponentTriggerGroupsChanged?.Invoke(this, new ComponentTriggerGroupsEventArgs(allGroups));
            }
        }

        /// <summary>
        /// Uses the same reconciliation as FlushTriggerGroupsAsync, keyed by server, component,
        /// group and trigger id. Example: cached T1 and T2, received T2 only, so T2 is updated in
        /// place, T1 is removed, and the event carries T2, T1.
        /// </summary>
        private async Task FlushTriggersAsync(ServerId serverId, string languageCode, CancellationToken ct)
        {
            IReadOnlyList<ComponentTriggerDto> dtos = await componentTriggerFacade.GetComponentTriggersAsync(
                new ServerIdDto(serverId), languageCode, ct);
            IReadOnlyList<ComponentTrigger> triggers = dtos.Convert(Converter.ConvertDtoToComponentTrigger);
            Log.Debug(
                $"Component triggers received from servers:\r\n{JsonConvert.SerializeObject(triggers.Select(x => new { x.ServerId, x.ComponentId, x.ComponentTriggerGroupId, x.ComponentTriggerId }))}");

            List<ComponentTrigger> addedComponentTriggers = new List<ComponentTrigger>();
            List<ComponentTrigger> updatedComponentTriggers = new List<ComponentTrigger>();
            List<ComponentTrigger> removedComponentTriggers = new List<ComponentTrigger>();

            componentTriggers.Write(allTriggers =>
            {
                // The candidates are a separate list, so taking matched triggers out of it leaves
                // allTriggers unchanged until the final removal loop.
                removedComponentTriggers = allTriggers.Where(p => serverId == p.ServerId).ToList();

                foreach (var trigger in triggers)
                {
                    var triggerPresentInCache = removedComponentTriggers.FirstOrDefault(x =>
                        x.ServerId == trigger.ServerId
                        && x.ComponentId == trigger.ComponentId
                        && x.ComponentTriggerGroupId == trigger.ComponentTriggerGroupId
                        && x.ComponentTriggerId == trigger.ComponentTriggerId);
                    if (triggerPresentInCache == null)
                    {
                        allTriggers.Add(trigger);
                        addedComponentTriggers.Add(trigger);
                    }
                    else
                    {
                        // As with groups, the cached object keeps its identity, and only its
                        // values come from the fetched trigger.
                        triggerPresentInCache.Update(trigger);
                        updatedComponentTriggers.Add(triggerPresentInCache);
                        removedComponentTriggers.Remove(triggerPresentInCache);
                    }
                }

                foreach (var trigger in removedComponentTriggers)
                {
                    allTriggers.Remove(trigger);
                }
            });
            // The combined list is ordered added, then updated, then removed. Listeners cannot
            // tell the kinds apart from it.
            if (addedComponentTriggers.Count > 0 || updatedComponentTriggers.Count > 0 || removedComponentTriggers.Count > 0)
            {
                List<ComponentTrigger> allTriggers = addedComponentTriggers
                    .Concat(updatedComponentTriggers)
                    .Concat(removedComponentTriggers)
                    .ToList();
                ComponentTriggersChanged?.Invoke(this, new ComponentTriggersEventArgs(allTriggers));
            }
        }

        /// <summary>
        /// The add and update handlers start the fetch-and-apply work without awaiting it and pass
        /// the task to CrashOnFaulted. The work methods catch and log non-fatal exceptions from the
        /// fetch and from the cache write themselves.
        /// </summary>
        private void OnComponentTriggerGroupAdded(ComponentTriggerGroupAddedEventArgs e)
        {
            Log.Debug(
                $"Component trigger group added serverId: {e.ServerId}, componentId: '{e.ComponentId}', componentTriggerGroupId: '{e.ComponentTriggerGroupId}'");

            AddComponentTriggerGroupAsync(e, CancellationToken.None).CrashOnFaulted();
        }

        private void OnComponentTriggerGroupUpdated(ComponentTriggerGroupUpdatedEventArgs e)
        {
            Log.Debug(
                $"Component trigger group updated serverId: {e.ServerId}, componentId: '{e.ComponentId}', componentTriggerGroupId: '{e.ComponentTriggerGroupId}'");

            UpdateComponentTriggerGroupAsync(e, CancellationToken.None).CrashOnFaulted();
        }

        /// <summary>
        /// Removal needs no server round trip, so it runs synchronously on the messenger's call.
        /// </summary>
        private void OnComponentTriggerGroupRemoved(ComponentTriggerGroupRemovedEventArgs e)
        {
            Log.Debug(
                $"Component trigger group removed serverId: {e.ServerId}, componentId: '{e.ComponentId}', componentTriggerGroupId: '{e.ComponentTriggerGroupId}'");
            RemoveComponentTriggerGroup(e);
        }

        /// <summary>
        /// Uses the same fire-and-forget pattern as OnComponentTriggerGroupAdded, for a single
        /// trigger.
        /// </summary>
        private void OnComponentTriggerAdded(ComponentTriggerAddedEventArgs e)
        {
            Log.Debug(
                $"Component trigger added serverId: {e.ServerId}, componentId: '{e.ComponentId}', componentTriggerGroupId: '{e.ComponentTriggerGroupId}', componentTriggerId: '{e.ComponentTriggerId}'");

            AddComponentTriggerAsync(e, CancellationToken.None).CrashOnFaulted();
        }

        private void OnComponentTriggerUpdated(ComponentTriggerUpdatedEventArgs e)
        {
            Log.Debug(
                $"Component trigger updated serverId: {e.ServerId}, componentId: '{e.ComponentId}', componentTriggerGroupId: '{e.ComponentTriggerGroupId}', componentTriggerId: '{e.ComponentTriggerId}'");

            UpdateComponentTriggerAsync(e, CancellationToken.None).CrashOnFaulted();
        }

        private void OnComponentTriggerRemoved(ComponentTriggerRemovedEventArgs e)
        {
            Log.Debug(
                $"Component trigger removed serverId: {e.ServerId}, componentId: '{e.ComponentId}', componentTriggerGroupId: '{e.ComponentTriggerGroupId}', componentTriggerId: '{e.ComponentTriggerId}'");

            RemoveComponentTrigger(e);
        }

        /// <summary>
        /// The message carries only a server id, so that server's groups and triggers are refreshed
        /// in full through the base FlushAsync instead of being patched item by item.
        /// </summary>
        private void OnComponentRemoved(ComponentRemovedEventArgs e)
        {
            Log.Debug($"Component removed serverId: {e.ServerId}");

            FlushAsync(e.ServerId).CrashOnFaulted();
        }

        /// <summary>
        /// Uses the same full refresh of the server as OnComponentRemoved.
        /// </summary>
        private void OnComponentUpdated(ComponentUpdatedEventArgs e)
        {
            Log.Debug($"Component updated serverId: {e.ServerId}");

            FlushAsync(e.ServerId).CrashOnFaulted();
        }

        /// <summary>
        /// Fetches the group by the ids in the message and appends it unless a group with the same
        /// keys is already cached, which makes a repeated add message a no-op. The duplicate check
        /// uses the message's ids, while the stored object is converted from the fetched DTO.
        /// </summary>
        private async Task AddComponentTriggerGroupAsync(ComponentTriggerGroupEventArgs e, CancellationToken ct)
        {
            var group = await TryGetComponentTriggerGroupGuardedAsync(e, ct);
            Log.Debug($"Add component trigger group to cache: \r\n{JsonConvert.SerializeObject(group)}");
            // A null DTO, either from a fetch that threw or from the facade returning nothing,
            // ends the add with nothing cached and no event.
            if (group == null)
            {
                return;
            }

            try
            {
                ComponentTriggerGroup addedGroup = null;
                componentTriggerGroups.Write(groups =>
                {
                    var groupPresentInCache = groups.FirstOrDefault(x => x.ServerId == e.ServerId &&
                                                                       x.ComponentId == e.ComponentId &&
                                                                       x.ComponentTriggerGroupId == e.ComponentTriggerGroupId);
                    if (groupPresentInCache != null)
                    {
                        return;
                    }

                    // addedGroup is assigned only on this path, so a null value after the callback
                    // marks the duplicate case and suppresses the event.
                    addedGroup = Converter.ConvertDtoToComponentTriggerGroup(group);
                    groups.Add(addedGroup);
                });

                if (addedGroup != null)
                {
                    ComponentTriggerGroupsChanged?.Invoke(this, new ComponentTriggerGroupsEventArgs(new[] { addedGroup }));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to add component trigger group to cache: {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }
        }

        /// <summary>
        /// Same steps as AddComponentTriggerGroupAsync, for one trigger keyed additionally by
        /// trigger id. A null fetch result or an already cached key leaves the list unchanged and
        /// raises no event.
        /// </summary>
        private async Task AddComponentTriggerAsync(ComponentTriggerEventArgs e, CancellationToken ct)
        {
            var componentTrigger = await TryGetComponentTriggerGuardedAsync(e, ct);
            Log.Debug($"Add component trigger to cache:\r\n{JsonConvert.SerializeObject(componentTrigger)}");
            if (componentTrigger == null)
            {
                return;
            }

            try
            {
                ComponentTrigger addedTrigger = null;
                componentTriggers.Write(triggers =>
                {
                    var triggerPresentInCache = triggers.FirstOrDefault(x => x.ServerId == e.ServerId &&
                                                                           x.ComponentId == e.ComponentId &&
                                                                           x.ComponentTriggerGroupId == e.ComponentTriggerGroupId &&
                                                                           x.ComponentTriggerId == e.ComponentTriggerId);
                    if (triggerPresentInCache != null)
                    {
                        return;
                    }

                    addedTrigger = Converter.ConvertDtoToComponentTrigger(componentTrigger);
                    triggers.Add(addedTrigger);
                });

                if (addedTrigger != null)
                {
                    ComponentTriggersChanged?.Invoke(this, new ComponentTriggersEventArgs(new[] { addedTrigger }));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to add component trigger to cache: {e.ComponentTriggerId} in {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }
        }

        /// <summary>
        /// Applies the fetched values to the cached group found by the message's ids, and the
        /// change is made inside a Read callback of the guard. A group that is not cached is not
        /// added, and no event is raised for it.
        /// </summary>
        private async Task UpdateComponentTriggerGroupAsync(ComponentTriggerGroupEventArgs e, CancellationToken ct)
        {
            var group = await TryGetComponentTriggerGroupGuardedAsync(e, ct);
            Log.Debug($"Update component trigger group in cache:\r\n{JsonConvert.SerializeObject(group)}");
            if (group == null)
            {
                return;
            }

            try
            {
                ComponentTriggerGroup updatedGroup = null;
                componentTriggerGroups.Read(groups =>
                {
                    updatedGroup = groups.FirstOrDefault(x => x.ServerId == e.ServerId &&
                                                            x.ComponentId == e.ComponentId &&
                                                            x.ComponentTriggerGroupId == e.ComponentTriggerGroupId);
                    updatedGroup?.Update(Converter.ConvertDtoToComponentTriggerGroup(group));
                });

                if (updatedGroup != null)
                {
                    ComponentTriggerGroupsChanged?.Invoke(this, new ComponentTriggerGroupsEventArgs(new[] { updatedGroup }));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to update component trigger group in cache: {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }
        }

        /// <summary>
        /// Same steps as UpdateComponentTriggerGroupAsync, for one trigger found by all four ids.
        /// An update for an uncached trigger changes nothing and raises no event.
        /// </summary>
        private async Task UpdateComponentTriggerAsync(ComponentTriggerEventArgs e, CancellationToken ct)
        {
            var componentTrigger = await TryGetComponentTriggerGuardedAsync(e, ct);
            Log.Debug($"Update component trigger in cache:\r\n{JsonConvert.SerializeObject(componentTrigger)}");
            if (componentTrigger == null)
            {
                return;
            }

            try
            {
                ComponentTrigger updatedTrigger = null;
                componentTriggers.Read(triggers =>
                {
                    updatedTrigger = triggers.FirstOrDefault(x => x.ServerId == e.ServerId &&
                                                               x.ComponentId == e.ComponentId &&
                                                               x.ComponentTriggerGroupId == e.ComponentTriggerGroupId &&
                                                               x.ComponentTriggerId == e.ComponentTriggerId);
                    updatedTrigger?.Update(Converter.ConvertDtoToComponentTrigger(componentTrigger));
                });

                if (updatedTrigger != null)
                {
                    ComponentTriggersChanged?.Invoke(this, new ComponentTriggersEventArgs(new[] { updatedTrigger }));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to update component trigger in cache: {e.ComponentTriggerId} in {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }
        }

        /// <summary>
        /// Removes the group matching the message's ids without contacting the server. Triggers
        /// with the same group id stay in the trigger list, and only the group itself is dropped
        /// and reported.
        /// </summary>
        private void RemoveComponentTriggerGroup(ComponentTriggerGroupEventArgs e)
        {
            try
            {
                ComponentTriggerGroup removedGroup = null;
                componentTriggerGroups.Write(groups =>
                {
                    removedGroup = groups.FirstOrDefault(x => x.ServerId == e.ServerId &&
                                                            x.ComponentId == e.ComponentId &&
                                                            x.ComponentTriggerGroupId == e.ComponentTriggerGroupId);
                    if (removedGroup == null)
                    {
                        return;
                    }

                    groups.Remove(removedGroup);
                });

                if (removedGroup != null)
                {
                    ComponentTriggerGroupsChanged?.Invoke(this, new ComponentTriggerGroupsEventArgs(new[] { removedGroup }));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to remove component trigger group from cache: {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }
        }

        /// <summary>
        /// Removes one trigger by its four ids. A message for a trigger that is not cached changes
        /// nothing and raises no event.
        /// </summary>
        private void RemoveComponentTrigger(ComponentTriggerEventArgs e)
        {
            try
            {
                ComponentTrigger removedTrigger = null;
                componentTriggers.Write(triggers =>
                {
                    removedTrigger = triggers.FirstOrDefault(x => x.ServerId == e.ServerId &&
                                                               x.ComponentId == e.ComponentId &&
                                                               x.ComponentTriggerGroupId == e.ComponentTriggerGroupId &&
                                                               x.ComponentTriggerId == e.ComponentTriggerId);
                    if (removedTrigger == null)
                    {
                        return;
                    }

                    triggers.Remove(removedTrigger);
                });

                if (removedTrigger != null)
                {
                    ComponentTriggersChanged?.Invoke(this, new ComponentTriggersEventArgs(new[] { removedTrigger }));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to remove component trigger from cache: {e.ComponentTriggerId} in {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }
        }

        /// <summary>
        /// Returns the facade's result for one group. If the call throws a non-fatal exception, it
        /// logs the failure and returns null, so callers only need a null check. The language
        /// setting is read on each call, so a changed setting applies from the next message onward.
        /// </summary>
        private async Task<ComponentTriggerGroupDto> TryGetComponentTriggerGroupGuardedAsync(ComponentTriggerGroupEventArgs e, CancellationToken ct)
        {
            try
            {
                var localizationSetting = localizationService.GetLanguageCodeSetting();
                return await componentTriggerFacade.TryGetComponentTriggerGroupAsync(
                    e.ServerId, localizationSetting, e.ComponentId, e.ComponentTriggerGroupId, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to get component trigger group {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }

            return null;
        }

        /// <summary>
        /// Same as TryGetComponentTriggerGroupGuardedAsync, for one trigger identified additionally
        /// by its trigger id.
        /// </summary>
        private async Task<ComponentTriggerDto> TryGetComponentTriggerGuardedAsync(ComponentTriggerEventArgs e, CancellationToken ct)
        {
            try
            {
                var localizationSetting = localizationService.GetLanguageCodeSetting();
                return await componentTriggerFacade.TryGetComponentTriggerAsync(
                    e.ServerId, localizationSetting, e.ComponentId, e.ComponentTriggerGroupId, e.ComponentTriggerId, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to get component trigger {e.ComponentTriggerId} in {e.ComponentTriggerGroupId} of {e.ComponentId} from {e.ServerId}.", ex);
            }

            return null;
        }
    }
}
