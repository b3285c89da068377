/*
 * Keeps an id-keyed map of recorded event types gathered from every known recording server, and
 * serves five built-in defaults until a fetch succeeds. The constructor starts a refresh of all
 * servers that it does not await. After Start, each server added or removed triggers another full
 * refresh until Stop detaches the handlers. RefreshAsync queries the servers in parallel, skipping
 * those where the user lacks recorded-video permission and turning non-fatal errors into empty
 * results. It then swaps in the merged map under cacheLock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.VideoSourceHandling.Events;

namespace Client.Common.UI.Controls.TimeLine
{
    /// <summary>
    /// Cache event types for events that are registered on Recording Servers. For the action rules collection of event types.
    /// </summary>
    /// <remarks>All services that return <see cref="EventModel">EventModels</see> must have <see cref="EventType"/> set.</remarks>
    [SingleInstance]
    public class EventTypeCacheService : IEventTypeCacheService
    {
        private readonly IServerInformationService serverInformationService;
        private readonly WindowsClientApi.VideoSourceHandling.Events.IRecordedEventFacade recordedEventFacade;
        private readonly Client.Common.Cache.ICacheService cacheService;
        /// <summary>
        /// Guards eventTypes; this class replaces the whole dictionary rather than editing it.
        /// </summary>
        private readonly object cacheLock;
        /// <summary>
        /// Stays false until a refresh yields at least one type; while false, EventTypes hands out
        /// the defaults.
        /// </summary>
        private bool initialized;
        private Dictionary<int, RecordedEventType> eventTypes;

        public EventTypeCacheService(
            IServerInformationService serverInformationService,
            WindowsClientApi.VideoSourceHandling.Events.IRecordedEventFacade recordedEventFacade,
            Client.Common.Cache.ICacheService cacheService)
        {
            this.serverInformationService = serverInformationService;
            this.recordedEventFacade = recordedEventFacade;
            this.cacheService = cacheService;
            cacheLock = new object();
            initialized = false;

            // Do not await, allow syncronizing from constructor without hanging
            RefreshAllAsync(CancellationToken.None).CrashOnFaulted();
        }

        // Quick and dirty soultion until we have server side event type support for the timeline
        public IDictionary<int, RecordedEventType> EventTypes
        {
            get
            {
                // Each call before initialization builds a fresh default dictionary, so changes a
                // caller makes to it are not kept.
                if (!initialized)
                {
                    return DefaultEventTypes();
                }

                lock (cacheLock)
                {
                    // Returns the live dictionary; a later refresh replaces the field, not this
                    // object, so earlier holders keep the older map.
                    return eventTypes;
                }
            }
        }

        /// <summary>
        /// Start receiving events from SynchronizationServer
        /// </summary>
        public void Start()
        {
            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;
        }

        /// <summary>
        /// Stop receiving events from SynchronizationServer
        /// </summary>
        public void Stop()
        {
            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;
        }

        public async Task RefreshAsync(IReadOnlyList<ServerId> serverIds, CancellationToken cancellationToken)
        {
            // An empty list returns without touching the cache or the initialized flag.
            if (!serverIds.Any())
            {
                return;
            }

            // This is a lazy query, so the per-server calls start when Task.WhenAll enumerates it.
            // Types reported by several servers are reduced to one per Id, so ToDictionary cannot
            // meet a duplicate key.
            var tasks = serverIds
                .Select(serverId => GetRecordedEventTypesSafeAsync(serverId, cancellationToken));

            // Get all event types from the recording servers in parallel, and remove duplicates
            var collectedEventTypes = (await Task.WhenAll(tasks))
            .Flatten()
            .Distinct((a, b) => a.Id == b.Id)
            .ToDictionary(type => type.Id, type => new RecordedEventType(type));

            // If every server returned nothing, whether through errors, missing permission or no
            // types, the previous map or the defaults stay in place instead of being emptied.
            if (collectedEventTypes.Count == 0)
            {
                return;
            }

            lock (cacheLock)
            {
                eventTypes = collectedEventTypes;
            }

            // Set only after eventTypes is assigned, so the getter leaves the defaults only when
            // there is a map to return.
            initialized = true;
        }

        private async Task<IReadOnlyList<RecordedEventTypeDto>> GetRecordedEventTypesSafeAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                // A missing permission cache counts as denied access and returns an empty list
                // without calling the server.
                var cache = cacheService.TryGetCache<IUserPermissionCache>(serverId);
                if (cache is null || cache.Permissions.CanAccessRecordedVideo is false)
                {
                    Log.Debug($"User does not have permission to access recorded video. Skipping refresh for {serverId}");
                    return Array.Empty<RecordedEventTypeDto>();
                }
                return await recordedEventFacade.GetRecordedEventTypesAsync(serverId, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Fatal exceptions still propagate; other errors are logged and give an empty
                // list, so one failing server does not fail the whole parallel refresh.
                Log.Warn($"Failed to collect event types from server {serverId}:\n{ex}");
                return Array.Empty<RecordedEventTypeDto>();
            }
        }

        private async Task RefreshAllAsync(CancellationToken ct)
        {
            // Snapshots the server ids known at call time.
            var serverIds = serverInformationService.GetAllServerIds().ToList();
            await RefreshAsync(serverIds, ct);
        }

        /// <summary>
        /// Fallback map used while uninitialized, with ids 1 to 5 and localized titles and
        /// descriptions.
        /// </summary>
        private static Dictionary<int, RecordedEventType> DefaultEventTypes()
        {
            return new Dictionary<int, RecordedEventType>
            {
                {4, new RecordedEventType(4, "Failover", Properties.Resources.RecordedEventType_Failover_Title, Properties.Resources.RecordedEventType_Failover_Description, "#7A7A7A")}, // Grey
                {2, new RecordedEventType(2, "Action Rule", Properties.Resources.RecordedEventType_ActionRule_Title, Properties.Resources.RecordedEventType_ActionRule_Description, "#4BB4B7")}, // Greenish
                {1, new RecordedEventType(1, "Motion", Properties.Resources.RecordedEventType_Motion_Title, Properties.Resources.RecordedEventType_Motion_Description, "#D13339")}, // Red
                {3, new RecordedEventType(3, "Manual", Properties.Resources.RecordedEventType_Manual_Title, Properties.Resources.RecordedEventType_Manual_Description, "#EEB509")}, // Yellow
                {5, new RecordedEventType(5, "Object detection", Properties.Resources.RecordedEventType_ObjectDetection_Title, Properties.Resources.RecordedEventType_ObjectDetection_Description, "#FF69B4")}, // Pink
            };
        }

        private void OnServersChanged(object sender, ServersChangedEventArgs e)
        {
            // Refreshes every server no matter which one changed. The task is not awaited because
            // the handler returns void, and faults are handed to CrashOnFaulted.
            RefreshAllAsync(CancellationToken.None).CrashOnFaulted();
        }
    }
}
