/*
 * Keeps a list of alarm view models for every connected server, capped at 100 entries and kept in
 * newest-first timestamp order. Alarms come in from three places: the unacknowledged-alarm service
 * when a server is added, the same service when its permissions first grant log access, and the
 * event messenger. Removed servers take their alarms with them. Every change to the items is
 * queued through one shared throttler. The constructor loads the servers that are already
 * connected before it subscribes, so those servers are not missed.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;

using Client.Application.Alarms.Private.Communication;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Server.UserPermission.EventArgsTypes;

using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.UI;
using PermissionsChangedEventArgs = Client.Configuration.Server.UserPermission.PermissionsChangedEventArgs;

[SingleInstance]
public class AlarmConcurrentObservableCollection : ConcurrentObservableCollection<AlarmLogItemViewModel>, IAlarmConcurrentObservableCollection
{
    /// <summary>
    /// Highest number of alarms kept. When an insert goes past this, the oldest entry is dropped.
    /// </summary>
    private const int MaxNbrOfAlarms = 100;

    private readonly IServerInformationService serverInformationService;
    private readonly IAlarmNotifier alarmNotifier;
    private readonly IUnacknowledgedAlarmsService unacknowledgedAlarmsService;
    private readonly ICacheService cacheService;
    private readonly Func<AlarmDto, string, AlarmLogItemViewModel> alarmLogItemViewModelProvider;

    /// <summary>
    /// Created with a limit of 1. Adds, removals and updates all queue through this throttler
    /// instead of changing the items directly.
    /// </summary>
    private readonly TaskThrottler taskThrottler = new(1);

    public AlarmConcurrentObservableCollection(
        IEventMessenger eventMessenger,
        IServerInformationService serverInformationService,
        IAlarmNotifier alarmNotifier,
        IUnacknowledgedAlarmsService unacknowledgedAlarmsService,
        ICacheService cacheService,
        Func<AlarmDto, string, AlarmLogItemViewModel> alarmLogItemViewModelProvider)
    {
        this.serverInformationService = serverInformationService;
        this.alarmNotifier = alarmNotifier;
        this.unacknowledgedAlarmsService = unacknowledgedAlarmsService;
        this.cacheService = cacheService;
        this.alarmLogItemViewModelProvider = alarmLogItemViewModelProvider;

        // The servers that are already connected never raise ServerAdded, so they are collected
        // here and passed to the same handler.
        List<ServerId> serverIds = serverInformationService.GetAllConnectionStates()
            .Where(s => s.Value == ServerConnectionState.Connected)
            .Select(s=>s.Key).ToList();
        
        HandleServerAdded(this, new ServersChangedEventArgs(serverIds));

        serverInformationService.ServerAdded += HandleServerAdded;
        serverInformationService.ServerRemoving += HandleServerRemoving;

        eventMessenger.Subscribe<AlarmsChangedEventArgs>(OnAlarmsChanged);
    }

    public event EventHandler<EventArgs>? AlarmsChanged;

    public void RemoveAlarms(IEnumerable<AlarmLogItemViewModel> alarms)
    {
        // Takes a copy of the list now, because the removal runs later as queued work.
        List<AlarmLogItemViewModel> alarmsToBeRemoved = alarms.ToList();
        taskThrottler.Run(() => Task.Run(() =>
        {
            InternalRemoveAlarms(alarmsToBeRemoved);
        })).CrashOnFaulted();
    }

    /// <summary>
    /// Looks up each alarm by ServerId and Id, not by reference, so a different view model for the
    /// same alarm still removes the stored one. Alarms that are not found are skipped.
    /// </summary>
    private void InternalRemoveAlarms(ICollection<AlarmLogItemViewModel> alarmsToBeRemoved)
    {
        Log.Debug($"Removed alarms: {alarmsToBeRemoved.Count}");

        for (int i = 0; i < alarmsToBeRemoved.Count; i++)
        {
            AlarmLogItemViewModel alarmToBeRemoved = alarmsToBeRemoved.ElementAt(i);
            var alarm = FirstOrDefault(a => a.Alarm.ServerId == alarmToBeRemoved.Alarm.ServerId && a.Alarm.Id == alarmToBeRemoved.Alarm.Id);
            if (alarm != null)
            {
                _ = Remove(alarm);
            }
        }
    }

    /// <summary>
    /// The whole batch is merged in one queued job. Before the real collection changes, the result
    /// is worked out on a sorted copy.
    /// </summary>
    private void AddAlarms(IEnumerable<AlarmLogItemViewModel> items)
    {
        taskThrottler.Run(() => Task.Run(() =>
        {
            Log.Debug($"Added alarms: {items.Count()}");

            if (!items.Any())
            {
                return;
            }

            List<AlarmLogItemViewModel> alarmsToBeAdded = new();
            List<AlarmLogItemViewModel> alarmsToBeRemoved = new();

            // Copy ordered newest first. Each new item is inserted into this copy at its timestamp
            // position.
            List<AlarmLogItemViewModel> logViewModels = Items.OrderByDescending(x => x.Alarm.Timestamp).ToList();

            foreach (AlarmLogItemViewModel? item in items)
            {
                if (logViewModels.Any())
                {
                    // Inserts the item in front of the first entry that is not newer than it. For
                    // example, with timestamps [10, 7, 3], an item at 5 goes to index 2, giving
                    // [10, 7, 5, 3]. An item at 1 matches nothing, so the index becomes the last
                    // index plus 1, which appends it.
                    var firstAlarmOlderThanAddedAlarm = logViewModels.FirstOrDefault(x => x.Alarm.Timestamp <= item.Alarm.Timestamp);
                    int? index = firstAlarmOlderThanAddedAlarm != null ? logViewModels.IndexOf(firstAlarmOlderThanAddedAlarm) : logViewModels.IndexOf(logViewModels.Last()) + 1;

                    logViewModels.Insert((int)index, item);
                }
                else
                {
                    logViewModels.Add(item);
                }

                alarmsToBeAdded.Add(item);

                // Once the copy holds more than 100 entries, its last (oldest) entry is dropped.
                // This happens after each insert, so the copy never ends up larger than the cap.
                if (logViewModels.Count > MaxNbrOfAlarms)
                {
                    // Remove the last alarm in the list
                    AlarmLogItemViewModel lastAlarm = logViewModels.Last();

                    // If I try to remove the alarm being temporarily added
                    if (alarmsToBeAdded.Contains(lastAlarm))
                    {
                        alarmsToBeAdded.Remove(lastAlarm);
                    }

                    alarmsToBeRemoved.Add(lastAlarm);
                    logViewModels.Remove(lastAlarm);
                }
            }

            AddRange(alarmsToBeAdded);
            // Calls the public method, so the removal is queued as a separate job that runs after
            // this one.
            RemoveAlarms(alarmsToBeRemoved);
        })).CrashOnFaulted();
    }

    /// <summary>
    /// Unsubscribes from the removed servers' permission caches first. Their stored alarms are then
    /// removed in queued work.
    /// </summary>
    private void HandleServerRemoving(object? sender, ServersChangedEventArgs e)
    {
        foreach (ServerId serverId in e.ServerIds)
        {
            cacheService.GetCache<IUserPermissionCache>(serverId).PermissionsChanged -= HandlePermissionsChanged;
        }

        taskThrottler.Run(() => Task.Run(() =>
        {
            List<AlarmLogItemViewModel> alarmsToBeRemoved = this.Where(viewModel => e.ServerIds.Contains(viewModel.Alarm.ServerId)).ToList();

            InternalRemoveAlarms(alarmsToBeRemoved);
        })).CrashOnFaulted();
    }

    /// <summary>
    /// Subscribes to permission changes for each server. Unacknowledged alarms are fetched only
    /// when the user can already access logs; otherwise HandlePermissionsChanged fetches them
    /// later.
    /// </summary>
    private void HandleServerAdded(object? sender, ServersChangedEventArgs args)
    {
        foreach (ServerId serverId in args.ServerIds)
        {
            var userPermissionsCacheMobileServer = cacheService.GetCache<IUserPermissionCache>(serverId);

            userPermissionsCacheMobileServer.PermissionsChanged += HandlePermissionsChanged;

            if (userPermissionsCacheMobileServer.Permissions.CanAccessLogs)
            {
                AddUnacknowledgedAlarmsAsync(serverId).CrashOnFaulted();
            }
        }
    }

    private void HandlePermissionsChanged(object? sender, PermissionsChangedEventArgs e)
    {
        // Reacts only when log access changes from denied to granted. This avoids loading the same
        // alarms again on unrelated permission changes.
        if (e.NewPermissions.CanAccessLogs && !e.OldPermissions.CanAccessLogs)
        {
            AddUnacknowledgedAlarmsAsync(e.ServerId).CrashOnFaulted();
        }
    }

    private async Task AddUnacknowledgedAlarmsAsync(ServerId serverId)
    {
        IReadOnlyCollection<AlarmLogItemViewModel> unacknowledgedAlarms = await unacknowledgedAlarmsService.GetLatestUnacknowledgedAlarmsAsync(serverId);
        AddAlarms(unacknowledgedAlarms);
    }

    private void OnAlarmsChanged(AlarmsChangedEventArgs e)
    {
        Log.Debug("Received AlarmsChangedEvent. IDs of Added Alarms: {0}. IDs of Changed Alarms: {1}.",
            ToIdsString(e.AddedAlarms), ToIdsString(e.UpdatedAlarms));

        // The updates run synchronously inside the throttled job, which returns an already
        // completed task.
        taskThrottler.Run(() =>
        {
            Log.Debug($"Updated alarms: {e.UpdatedAlarms.Count()}");
            foreach (AlarmDto updatedAlarm in e.UpdatedAlarms)
            {
                AlarmLogItemViewModel? alarmToUpdate = FirstOrDefault(a => a.Alarm.Id == updatedAlarm.Id && a.Alarm.ServerId == updatedAlarm.ServerId);

                if (alarmToUpdate != null)
                {
                    alarmToUpdate.Alarm = updatedAlarm;
                }
            }

            // Replacing Alarm on an item raises no CollectionChanged, so listeners are told
            // separately, once the items hold the updated alarms.
            if (e.UpdatedAlarms.Any())
            {
                AlarmsChanged?.Invoke(this, EventArgs.Empty);
            }
            return Task.CompletedTask;
        }).CrashOnFaulted();

        // New items are built on the calling thread, outside the throttler, and then queued
        // through AddAlarms.
        List<AlarmLogItemViewModel> itemsToAdd = [];

        foreach (var alarm in e.AddedAlarms)
        {
            var serverInformation = serverInformationService.TryGetServerInformation(alarm.ServerId);
            // Building an item needs the server's name. Alarms from unknown servers are logged and
            // get neither an item nor a notification.
            if (serverInformation != null)
            {
                itemsToAdd.Add(alarmLogItemViewModelProvider.Invoke(alarm, serverInformation.Name));

                alarmNotifier.ShowAlarmNotification(alarm);
            }
            else
            {
                Log.Warn($"Alarm {alarm.Id} not displayed because the server {alarm.ServerId} is unknown");
            }
        }

        AddAlarms(itemsToAdd);
    }

    /// <summary>
    /// Formats IDs for the log. Null gives "null", an empty sequence gives "None", and otherwise
    /// the result looks like "id=4, id=null".
    /// </summary>
    private static string ToIdsString(IEnumerable<DBDto>? dbDtos)
    {
        if (dbDtos == null)
        {
            return "null";
        }

        if (dbDtos.Any() is false)
        {
            return "None";
        }

        return string.Join(", ", dbDtos.Select(dbDo => dbDo.Id == null ? "id=null" : "id=" + dbDo.Id).ToArray());
    }
}
