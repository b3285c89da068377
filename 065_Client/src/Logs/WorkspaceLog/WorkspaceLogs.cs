/*
 * Keeps three newest-first collections for one server: audit log entries, event log entries and
 * alarms, each capped at MaxLogEntries. StartListenForLogEvents records the server, subscribes to
 * log entry and alarm change messages filtered by that server, and starts a fetch of
 * unacknowledged alarms. DisconnectLogEvents unsubscribes and empties all three collections.
 * Incoming messages are converted and applied to the collections on the WPF dispatcher. The alarm
 * change handler and the alarm fetch share syncLock, and a generation counter lets a fetch that
 * finishes after a restart or disconnect drop its results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Logs.WorkspaceLog.Private;
using WindowsClientApi.Common;
using Client.Application.Alarms;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using Telvonex.Core.Contracts;

namespace Client.Logs.WorkspaceLog
{
    public class WorkspaceLogs : ILogs
    {
        /// <summary>
        /// The cap applies to each collection on its own, and the same number is sent with the
        /// alarm fetch request.
        /// </summary>
        private const int MaxLogEntries = 1000;
        private readonly ObservableCollection<LogDO> auditLog = new ObservableCollection<LogDO>();
        private readonly ObservableCollection<LogDO> eventLog = new ObservableCollection<LogDO>();
        /// <summary>
        /// Guards alarmLog between the dispatcher-run alarm change handler and the completion of
        /// the alarm fetch.
        /// </summary>
        private readonly object syncLock = new object();
        private readonly ObservableCollection<AlarmDO> alarmLog = new ObservableCollection<AlarmDO>();
        private readonly IEventMessenger eventMessenger;
        private readonly IAlarmFacade alarmFacade;
        /// <summary>
        /// Read by the subscription filters each time a message arrives, so changing it retargets
        /// filters that already exist. It is ServerId.Empty until the first start.
        /// </summary>
        private ServerId eventServerId;
        /// <summary>
        /// Bumped on every start and disconnect so an alarm fetch from an earlier session is
        /// discarded when it completes.
        /// </summary>
        private int alarmFetchGeneration;

        public WorkspaceLogs(IEventMessenger eventMessenger, IAlarmFacade alarmFacade)
        {
            this.eventMessenger = eventMessenger;
            this.alarmFacade = alarmFacade;
            eventServerId = ServerId.Empty;
        }

        public ObservableCollection<LogDO> AuditLog => auditLog;

        public ObservableCollection<LogDO> EventLog => eventLog;

        public ObservableCollection<AlarmDO> AlarmLog => alarmLog;

        public void StartListenForLogEvents(ServerId serverId)
        {
            Log.Info("Started listening for log events.");
            eventServerId = serverId;

            // The filter lambdas read the eventServerId field, not the serverId parameter, so they
            // compare against whichever server is current when a message arrives.
            eventMessenger.Subscribe<LogEntryDtoEventArgs>(LogEntryEvent, e => e.ServerId == eventServerId);
            eventMessenger.Subscribe<AlarmsChangedEventArgs>(AlarmsChangedEvent, e => e.ServerId == eventServerId);
            // Bumped before the fetch starts. The fetch reads the counter before its first await,
            // so it captures this new value.
            alarmFetchGeneration++;
            GetLatestUnacknowledgedAlarmsAsync(serverId).FailOnFaulted();
        }

        public void DisconnectLogEvents()
        {
            Log.Info("Disconnecting log events.");
            // The casts pick the delegate type, so the generic Unsubscribe overload removes the
            // same handlers that StartListenForLogEvents registered.
            eventMessenger.Unsubscribe((Action<LogEntryDtoEventArgs>)LogEntryEvent);
            eventMessenger.Unsubscribe((Action<AlarmsChangedEventArgs>)AlarmsChangedEvent);
            // Invalidates any alarm fetch still in flight, so its results are not added after the
            // collections are cleared.
            alarmFetchGeneration++;
            EventLog.Clear();
            AuditLog.Clear();
            AlarmLog.Clear();
        }

        private void LogEntryEvent(LogEntryDtoEventArgs e)
        {
            // With no current WPF application there is no dispatcher to run the update on, so the
            // entry is dropped.
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            Log.Info("Received log event, log type {0}", e.LogEntry != null ? e.LogEntry.LogEntryLogType.ToString() : "N/A");

            // Conversion and collection changes run on the dispatcher thread, because WPF-bound
            // ObservableCollections are changed on the UI thread.
            var action = new Action(() =>
                {
                    var logEntryDO = Private.DtoDOConverter.ConvertToLogDO(e.LogEntry);
                    if (logEntryDO.IsAuditLogType)
                    {
                        // The newest entry goes to index 0, so trimming from the end removes the
                        // oldest. For example, inserting into a full list of 1000 gives 1001, and
                        // one removal brings it back to 1000.
                        AuditLog.Insert(0, logEntryDO);
                        while (AuditLog.Count > MaxLogEntries)
                        {
                            Log.Debug("Removing oldest audit log entry.");
                            AuditLog.RemoveAt(AuditLog.Count - 1);
                            Log.Info("Removed oldest audit log entry");
                        }
                    }
                    else
                    {
                        EventLog.Insert(0, logEntryDO);
                        while (EventLog.Count > MaxLogEntries)
                        {
                            Log.Debug("Removing oldest event log entry.");
                            EventLog.RemoveAt(eventLog.Count - 1);
                            Log.Info("Removed oldest event log entry");
                        }
                    }
                }
            );
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        private void AlarmsChangedEvent(AlarmsChangedEventArgs e)
        {
            Log.Info("Received AlarmsChangedEvent. IDs of Added Alarms: {0}. IDs of Changed Alarms: {1}.",
                ToIdsString(e.AddedAlarms.Cast<DBDto>()),
                ToIdsString(e.UpdatedAlarms.Cast<DBDto>()));

            var action = new Action(() =>
            {
                lock (syncLock)
                {
                    // Updates run first and change only alarms already in the list. An updated
                    // alarm that is not present is ignored, not added.
                    foreach (AlarmDO updatedAlarm in Client.Application.Alarms.DtoDOConverter.ConvertToAlarmDOs(e.UpdatedAlarms))
                    {
                        AlarmDO alarmDO = AlarmLog.FirstOrDefault(alarm => alarm.Id == updatedAlarm.Id);
                        if (alarmDO != null)
                        {
                            alarmDO.Update(updatedAlarm);
                        }
                    }

                    foreach (AlarmDO addedAlarm in Client.Application.Alarms.DtoDOConverter.ConvertToAlarmDOs(e.AddedAlarms))
                    {
                        // Each added alarm is inserted at index 0, so the last alarm in the
                        // message ends up at the top.
                        AlarmLog.Insert(0, addedAlarm);
                    }

                    while (AlarmLog.Count > MaxLogEntries)
                    {
                        Log.Info("Removed oldest alarm log entry");
                        alarmLog.RemoveAt(alarmLog.Count - 1);
                    }
                }
            });
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        private async Task GetLatestUnacknowledgedAlarmsAsync(ServerId serverId)
        {
            try
            {
                // Captured before the await and compared under the lock afterwards, to detect a
                // restart or disconnect in between.
                var generation = alarmFetchGeneration;
                var idDto = new IdDto(serverId, MaxLogEntries);
                var alarmDtos = await alarmFacade.GetLatestUnacknowledgedAsync(idDto);
                lock (syncLock)
                {
                    if (generation != alarmFetchGeneration)
                    {
                        return;
                    }
                    // Fetched alarms are appended at the end, below any live alarms already
                    // inserted at the top.
                    foreach (var alarmDto in alarmDtos)
                    {
                        alarmLog.Add(Private.DtoDOConverter.ConvertToAlarmDO(alarmDto));
                    }
                }
            }
            catch (CommunicationException e)
            {
                // Communication and authorization failures are only logged and leave the alarm
                // list without fetched alarms. Other exceptions leave the task faulted.
                Log.Warn("Communication Exception occurred while getting alarms: {0}", e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn("Unauthorized Access Exception occurred while getting alarms: {0}", e.Message);
            }
        }

        /// <summary>
        /// Formats ids for logging. A null sequence gives "null" and an empty one gives "None".
        /// Otherwise the result looks like "id=5, id=null", where a missing Id prints as id=null.
        /// </summary>
        public static string ToIdsString(IEnumerable<DBDto> dbDtos)
        {
            string str = null;
            if (dbDtos == null)
            {
                str = "null";
            }
            else if (dbDtos.Count() == 0)
            {
                str = "None";
            }
            else
            {
                str = string.Join(", ", dbDtos.Select(dbDo => dbDo.Id == null ? "id=null" : "id=" + dbDo.Id).ToArray());
            }
            return str;
        }
    }
}
