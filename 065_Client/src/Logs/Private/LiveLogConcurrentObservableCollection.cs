/*
 * Keeps a newest-first, size-capped list of live log entries and alarms for display. Start
 * subscribes to alarm-change and log-entry messages and to server removal, and Stop detaches the
 * same three handlers, so the two are used as a pair. Incoming DTOs are converted to models, given
 * their server's display name and inserted through the throttler. Removing a server sweeps out its
 * entries through the same throttler. Alarm updates instead change matching models already in the
 * list, directly on the calling thread.
 */
namespace Client.Logs.Private;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;

using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Logs.Data;

using WindowsClientApi.Common.LogHandling;

/// <summary>
/// This class is a ConcurrentObservableCollection with live logs, and is connected to the generic observer a little differently compared to live logging in the Monitoring tab.
/// This is because we need to keep both alarms and logs received in this collection (that aren't logs for LiveLog at all). We also need to listen to DBDto messages to determine
/// what needs to be filtered out due to removal of cameras, user groups, etc.
/// </summary>
[SingleInstance]
internal class LiveLogConcurrentObservableCollection : ConcurrentObservableCollection<LogModelBase>, ILiveLogConcurrentObservableCollection
{
    /// <summary>
    /// Created with a count of 1. Every insertion from AddLog and every sweep from OnServerRemoved
    /// is submitted through this one instance, each as a thread-pool task.
    /// </summary>
    private readonly TaskThrottler throttler = new(1);
    private readonly IServerInformationService serverInformationService;
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly IEventMessenger eventMessenger;

    public LiveLogConcurrentObservableCollection(IServerInformationService serverInformationService, IGeneralUserSettings generalUserSettings, IEventMessenger eventMessenger)
    {
        this.serverInformationService = serverInformationService;
        this.generalUserSettings = generalUserSettings;
        this.eventMessenger = eventMessenger;
    }

    /// <inheritdoc/>
    public void Start()
    {
        this.eventMessenger.Subscribe<WindowsClientApi.Common.AlarmHandling.AlarmsChangedEventArgs>(this.OnAlarmsChanged);
        this.eventMessenger.Subscribe<WindowsClientApi.Common.LogHandling.Dtos.LogEntryDtoEventArgs>(this.OnLogAdded);
        this.serverInformationService.ServerRemoved += this.OnServerRemoved;
    }

    /// <inheritdoc/>
    public void Stop()
    {
        this.eventMessenger.Unsubscribe<WindowsClientApi.Common.AlarmHandling.AlarmsChangedEventArgs>(this.OnAlarmsChanged);
        this.eventMessenger.Unsubscribe<WindowsClientApi.Common.LogHandling.Dtos.LogEntryDtoEventArgs>(this.OnLogAdded);
        this.serverInformationService.ServerRemoved -= this.OnServerRemoved;
    }

    /// <summary>
    /// Formats DTO ids for the debug line in OnAlarmsChanged. Null input gives "null" and an empty
    /// sequence gives "None"; otherwise the ids are joined, so ids 5 and null give "id=5, id=null".
    /// </summary>
    private static string ToIdsString(IEnumerable<WindowsClientApi.Common.DBDto> dbDtos)
    {
        if (dbDtos == null)
        {
            return "null";
        }

        if (!dbDtos.Any())
        {
            return "None";
        }

        var idStrings = dbDtos.Select(dbDo => dbDo.Id == null ? "id=null" : "id=" + dbDo.Id).ToArray();
        return string.Join(", ", idStrings);
    }

    /// <summary>
    /// Inserts at index 0 so the newest entry comes first, then trims from the end until the count
    /// is within MaxLiveLogEntries. With a limit of 3 and 3 entries held, the insert makes 4 and
    /// one pass removes the oldest; if the setting was lowered, several are removed at once. The
    /// returned task is not awaited, so callers return before the entry appears, and faults go to
    /// CrashOnFaulted.
    /// </summary>
    private void AddLog(LogModelBase model)
    {
        _ = this.throttler.Run(() => Task.Run(() =>
        {
            Log.Trace("Adding log entry");
            this.Insert(0, model);

            while (this.Count() > this.generalUserSettings.MaxLiveLogEntries)
            {
                this.RemoveAt(this.Count() - 1);
                Log.Trace("Removed oldest log entry");
            }
        })).CrashOnFaulted();
    }

    /// <summary>
    /// Copies each removed server's matching entries into a list before removing them, so the
    /// collection is not changed while it is being enumerated. A server with no entries still gets
    /// the info log line.
    /// </summary>
    private void OnServerRemoved(object sender, ServersChangedEventArgs e)
    {
        _ = this.throttler.Run(() => Task.Run(() =>
        {
            foreach (var serverId in e.ServerIds)
            {
                foreach (var log in this.Where(m => m.ServerId == serverId).ToList())
                {
                    this.Remove(log);
                }

                Log.Info("Removed all live logs related to server {0} due to it being removed", serverId);
            }
        })).CrashOnFaulted();
    }

    /// <summary>
    /// Entries that the converter returns null for are dropped. The server name falls back to an
    /// empty string when no server information is found for the entry's server id.
    /// </summary>
    private void OnLogAdded(WindowsClientApi.Common.LogHandling.Dtos.LogEntryDtoEventArgs e)
    {
        var model = LogConverter.Convert(e.Entry);
        if (model == null)
        {
            return;
        }

        model.ServerName = this.serverInformationService.TryGetServerInformation(model.ServerId)?.Name ?? string.Empty;
        this.AddLog(model);
    }

    /// <summary>
    /// Handles updates before additions. An updated alarm only changes a model already in the list,
    /// matched on both Id and ServerId; one that is not found is ignored rather than added. The
    /// cast assumes the converter yields either an AlarmLogModel or null for every alarm DTO.
    /// </summary>
    private void OnAlarmsChanged(WindowsClientApi.Common.AlarmHandling.AlarmsChangedEventArgs e)
    {
        Log.Debug("Received AlarmsChangedEvent. IDs of Added Alarms: {0}. IDs of Changed Alarms: {1}.", LiveLogConcurrentObservableCollection.ToIdsString(e.AddedAlarms), LiveLogConcurrentObservableCollection.ToIdsString(e.UpdatedAlarms));

        foreach (var updatedAlarmDto in e.UpdatedAlarms)
        {
            var newAlarm = (AlarmLogModel)LogConverter.Convert(updatedAlarmDto);
            if (newAlarm == null)
            {
                continue;
            }

            var existingAlarm = this.Where(l => l is AlarmLogModel).Cast<AlarmLogModel>().FirstOrDefault(alarm => alarm.Id == newAlarm.Id && alarm.ServerId == newAlarm.ServerId);
            if (existingAlarm != null)
            {
                existingAlarm.Update(newAlarm, null, true);
                existingAlarm.Acknowledged = newAlarm.Acknowledged;
            }
        }

        foreach (var alarmDto in e.AddedAlarms)
        {
            var addedAlarm = LogConverter.Convert(alarmDto);
            if (addedAlarm != null)
            {
                addedAlarm.ServerName = this.serverInformationService.TryGetServerInformation(addedAlarm.ServerId)?.Name ?? string.Empty;
                this.AddLog(addedAlarm);
            }
        }
    }
}
