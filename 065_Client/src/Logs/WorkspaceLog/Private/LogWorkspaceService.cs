/*
 * Keeps the log workspace's live audit, event and alarm lists, and runs log searches across every
 * known server. SearchFunctionAsync, the base class's search step, starts one facade search per
 * server id in parallel. Each streamed batch of logs or alarms is wrapped in a LogAndAlarmResult
 * tagged with a server id and posted to the results sink. Live updates arrive through the event
 * messenger subscriptions for log entries and alarm changes. Their handlers queue the work on the
 * UI dispatcher, put new items at the top and trim the oldest from the bottom to MaxLogEntries.
 * Removing a server drops its entries from all three lists, and the live-logs flag raises
 * LiveLogsModeChanged whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using CA.Core.Remoting;
using Client.Application.Alarms;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.Private;
using JetBrains.Annotations;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Logs.WorkspaceLog.Private
{
    [SingleInstance]
    public class LogWorkspaceService : LogBaseService<LogAndAlarmResult>, ILogWorkspaceService
    {
        private readonly ILogFacade logFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// The base class receives a selector that reads ServerId from each result. The collections
        /// are created before any subscription is made, so the handlers find them non-null.
        /// </summary>
        public LogWorkspaceService(ILogFacade logFacade, IServerInformationService serverInformationService, IEventMessenger eventMessenger, IDispatcherService dispatcherService)
            : base(l => l.ServerId, serverInformationService)
        {
            this.logFacade = logFacade;
            this.serverInformationService = serverInformationService;
            this.dispatcherService = dispatcherService;
            AuditLog = new ObservableCollection<LogModel>();
            EventLog = new ObservableCollection<LogModel>();
            AlarmLog = new ObservableCollection<AlarmModel>();

            eventMessenger.Subscribe<LogEntryDtoEventArgs>(LogEntryEvent);
            eventMessenger.Subscribe<AlarmsChangedEventArgs>(AlarmsChangedEvent);
            serverInformationService.ServerRemoved += HandleServerRemoved;
        }

        public event EventHandler<LiveLogsModeChangedEventArgs> LiveLogsModeChanged;

        public bool IsInLiveLogsMode { get; private set; }


        public ObservableCollection<LogModel> AuditLog { get; }

        public ObservableCollection<LogModel> EventLog { get; }

        public ObservableCollection<AlarmModel> AlarmLog { get; }

        /// <summary>
        /// LiveLogsModeChanged is raised only when the flag actually changes, so setting the same
        /// value again does nothing.
        /// </summary>
        public void SetLiveLogsMode(bool isInLiveLogsMode)
        {
            if (IsInLiveLogsMode != isInLiveLogsMode)
            {
                IsInLiveLogsMode = isInLiveLogsMode;
                OnLiveLogsModeChanged(isInLiveLogsMode);
            }
        }

        /// <summary>
        /// Starts one facade search per server id and awaits them together, then awaits
        /// results.WhenPostedAsync with the same token before returning. Task.WhenAll completes
        /// only after every server search has finished, and it is faulted if any of them fails.
        /// </summary>
        protected override async Task SearchFunctionAsync(DateTimeInterval searchInterval, IResults<List<LogAndAlarmResult>> results, System.Threading.CancellationToken ct)
        {
            // The facade searches one server at a time; its log batches carry no server id, so each is tagged with the server searched.
            Func<ServerId, IRemoteResults<IList<LogObjectDto>>> remoteLogResults = serverId => new RemoteResults<IList<LogObjectDto>>(
                dtos =>
                {
                    // logModel is shared by both lambdas. For each dto, Where runs
                    // TryCreateLogModel, which sets it, and Select reads it straight after for
                    // that same dto. This pairing holds because ToList pulls each element through
                    // Where and then Select one at a time. Dtos that fail to convert are dropped.
                    LogModel logModel = null;
                    var filterResult = dtos.Where(l => TryCreateLogModel(l, out logModel)).Select(l => logModel).ToList();

                    // Log batches carry an empty alarm list, and alarm batches carry an empty log
                    // list.
                    var resultObject = new LogAndAlarmResult(filterResult, new List<AlarmModel>(), serverId);
                    results.Post(new List<LogAndAlarmResult> { resultObject });
                });

            // A single alarm callback is shared by all server searches, so the server id has to
            // come from the alarms themselves.
            IRemoteResults<IList<AlarmDto>> remoteAlarmResults = new RemoteResults<IList<AlarmDto>>(
                dtos =>
                {
                    // TryGetServerInformation may return null for an unknown server, and a null
                    // server name is then passed to the converter.
                    var convertToAlarmModel = dtos.Convert(a => DtoModelConverter.ConvertToAlarmModel(a, serverInformationService.TryGetServerInformation(a.ServerId)?.Name));
                    // Empty alarm batches are not posted. A non-empty batch is tagged with the
                    // ServerId of its first alarm.
                    if (convertToAlarmModel.Any())
                    {
                        var serverId = convertToAlarmModel.First().ServerId;
                        var resultObject = new LogAndAlarmResult(new List<LogModel>(), convertToAlarmModel, serverId);
                        results.Post(new List<LogAndAlarmResult> { resultObject });
                    }
                });

            await Task.WhenAll(serverInformationService.GetAllServerIds().Select(serverId => logFacade.SearchLogsFromServerAsync(
                new ServerIdDto(serverId),
                searchInterval.StartDateTime,
                searchInterval.EndDateTime,
                remoteLogResults(serverId),
                remoteAlarmResults,
                ct)));

            await results.WhenPostedAsync(ct);
        }

        private void OnLiveLogsModeChanged(bool isInLiveLogsMode)
        {
            RaiseEvent(LiveLogsModeChanged, new LiveLogsModeChangedEventArgs(isInLiveLogsMode));
        }

        /// <summary>
        /// The handler is the event's value at call time, and it is invoked only when it is not
        /// null, that is, when at least one subscriber exists.
        /// </summary>
        private void RaiseEvent<T>([CanBeNull] EventHandler<T> handler, [NotNull] T e)
            where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }


        /// <summary>
        /// Returns early when no WPF Application exists, because the update has to be queued on
        /// that application's dispatcher.
        /// </summary>
        private void LogEntryEvent(LogEntryDtoEventArgs e)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            Log.Info("Received log event, log type {0}", e.LogEntry.LogEntryLogType);
            // New entries are inserted at index 0, and the oldest are removed from the end until
            // the list fits. For example, if the limit were 1000 and the list held 1000 entries,
            // one insert would give 1001 and a single RemoveAt would drop the last entry. Dtos
            // that cannot be converted are ignored.
            void AddLogsToCorrectLog()
            {
                if (!TryCreateLogModel(e.LogEntry, out var newLogEntry))
                {
                    return;
                }

                if (newLogEntry.IsAuditLogType)
                {
                    AuditLog.Insert(0, newLogEntry);
                    while (AuditLog.Count > MaxLogEntries)
                    {
                        Log.Debug("Removing oldest audit log entry.");
                        AuditLog.RemoveAt(AuditLog.Count - 1);
                        Log.Info("Removed oldest audit log entry");
                    }
                    return;
                }

                EventLog.Insert(0, newLogEntry);
                while (EventLog.Count > MaxLogEntries)
                {
                    Log.Debug("Removing oldest event log entry.");
                    EventLog.RemoveAt(EventLog.Count - 1);
                    Log.Info($"Removed oldest event log entry");
                }
            }
            // BeginInvoke queues the update without waiting, so the bound collections change only
            // on the dispatcher thread and the messenger's thread is not blocked.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(AddLogsToCorrectLog));
        }
        
        private void AlarmsChangedEvent(AlarmsChangedEventArgs e)
        {
            Log.Info(
                "Received AlarmsChangedEvent. IDs of Added Alarms: {0}. IDs of Changed Alarms: {1}.",
                ToIdsString(e.AddedAlarms.Cast<DBDto>()),
                ToIdsString(e.UpdatedAlarms.Cast<DBDto>()));

            // Updates run before additions and only affect alarms already in AlarmLog that match
            // on both Id and ServerId. An update for an alarm that is not in the list is ignored
            // rather than added. Added alarms go to the top, and the list is then trimmed from the
            // bottom to MaxLogEntries.
            void UpdateAndAddAlarms()
            {
                foreach (var updatedAlarm in e.UpdatedAlarms)
                {
                    var newAlarm = DtoModelConverter.ConvertToAlarmModel(updatedAlarm, serverInformationService.TryGetServerInformation(updatedAlarm.ServerId)?.Name);
                    var existingAlarm = AlarmLog.FirstOrDefault(alarm => alarm.Id == newAlarm.Id && alarm.ServerId == newAlarm.ServerId);
                    existingAlarm?.Update(newAlarm, true);
                }
                foreach (var newAlarm in e.AddedAlarms)
                {
                    var alarmModel = DtoModelConverter.ConvertToAlarmModel(newAlarm, serverInformationService.TryGetServerInformation(newAlarm.ServerId)?.Name);
                    AlarmLog.Insert(0, alarmModel);
                }

                while (AlarmLog.Count > MaxLogEntries)
                {
                    Log.Info($"Removed oldest alarm log entry");
                    AlarmLog.RemoveAt(AlarmLog.Count - 1);
                }
            }
            // Unlike the log handler, this one logs the alarm ids before checking for a running
            // Application.
            if (System.Windows.Application.Current == null)
            {
                return;
            }
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(UpdateAndAddAlarms));
        }

        /// <summary>
        /// Formats alarm ids for the log line. Null input gives "null" and an empty sequence gives
        /// "None". Ids 5 and a missing one give "id=5, id=null".
        /// </summary>
        private static string ToIdsString(IEnumerable<DBDto> dbDtos)
        {
            if (dbDtos == null)
                return "null";

            if (!dbDtos.Any())
                return "None";

            var ids = dbDtos.Select(dbDo => dbDo.Id.HasValue ? $"id={dbDo.Id}" : $"id=null").ToArray();
            return string.Join(", ", ids);
        }

        /// <summary>
        /// All removals run on the UI thread, since these collections are bound to views.
        /// </summary>
        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            dispatcherService.DispatchOnUIThread(
                () =>
                {
                    // Matching items are copied with ToList before removal, because removing items
                    // from an ObservableCollection while enumerating it throws.
                    var alarms = AlarmLog.Where(a => e.ServerIds.Contains(a.ServerId)).ToList();
                    foreach (var alarm in alarms)
                    {
                        AlarmLog.Remove(alarm);
                    }

                    var eventLogs = EventLog.Where(model => e.ServerIds.Contains(model.ServerId)).ToList();
                    foreach (var eventLog in eventLogs)
                    {
                        EventLog.Remove(eventLog);
                    }

                    var auditLogs = AuditLog.Where(model => e.ServerIds.Contains(model.ServerId)).ToList();
                    foreach (var auditLog in auditLogs)
                    {
                        AuditLog.Remove(auditLog);
                    }
                });
        }
    }
}
