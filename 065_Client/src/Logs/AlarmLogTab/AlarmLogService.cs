/*
 * Keeps two alarm lists for the alarm log tab: a live list fed by server pushes, and a search list
 * that holds the results of the last search. GetLatestAlarmsAsync fills the live list with the
 * latest alarms from every server. After Start subscribes to AlarmsChangedEventArgs, each message
 * updates matching entries in place, puts new alarms at the front and trims the tail to
 * MaxLogEntries. Each change to the live list raises AlarmLogAdded or AlarmLogRemoved. Changes to
 * the live list happen under syncLock. Every model, live or searched, gets its ServerName looked
 * up through serverInformationService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.Alarms;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.Private;
using Client.Logs.WorkspaceLog;
using CA.Core.FeatureToggling;
using CA.Core.Remoting;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Logs.AlarmLogTab
{
    [SingleInstance]
    public class AlarmLogService : IAlarmLogService
    {
        /// <summary>
        /// Caps the live list, and is also the number of alarms asked of each server in
        /// GetLatestAlarmsAsync.
        /// </summary>
        private const int MaxLogEntries = 1000;
        private readonly IEventMessenger eventMessenger;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly ILogFacade logFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IAlarmFacade alarmFacade;
        /// <summary>
        /// Callers of GetLiveAlarmLogList get this same instance, not a copy, so they see every
        /// later change.
        /// </summary>
        private readonly IList<AlarmModel> liveAlarmLogs;
        /// <summary>
        /// Replaced only after a search has gathered all its results, so a failed or canceled
        /// search leaves the previous results in place.
        /// </summary>
        private readonly IList<AlarmModel> searchAlarmLogs;
        /// <summary>
        /// Guards liveAlarmLogs between the change handler and the per-server fetches, which can
        /// run at the same time.
        /// </summary>
        private readonly object syncLock = new object();

        public AlarmLogService(IEventMessenger eventMessenger, IDevelopmentFeatures developmentFeatures,
            ILogFacade logFacade, IServerInformationService serverInformationService, IAlarmFacade alarmFacade)
        {
            this.eventMessenger = eventMessenger;
            this.developmentFeatures = developmentFeatures;
            this.logFacade = logFacade;
            this.serverInformationService = serverInformationService;
            this.alarmFacade = alarmFacade;
            liveAlarmLogs = new List<AlarmModel>();
            searchAlarmLogs = new List<AlarmModel>();
        }

        public event EventHandler<AlarmEventArgs> AlarmLogAdded;
        public event EventHandler<AlarmEventArgs> AlarmLogRemoved;

        public IList<AlarmModel> GetLiveAlarmLogList()
        {
            return liveAlarmLogs;
        }

        public async Task SearchAsync(DateTimeInterval searchInterval, CancellationToken ct)
        {
            // The start must be strictly before the end, so an interval whose two ends are equal
            // is rejected.
            Parameter.Requires(searchInterval.StartDateTime < searchInterval.EndDateTime);

            // Shared by all result callbacks, which may fire concurrently when several servers
            // answer, hence the lock around each AddRange.
            List<AlarmDto> logs = new List<AlarmDto>();
            try
            {
                // With the SystemServer feature, a single facade call covers the search; otherwise
                // the search goes to each known server separately.
                if (developmentFeatures.SystemServer)
                {
                    // Results come in batches through this callback, and each batch is appended as
                    // it arrives.
                    IRemoteResults<IList<AlarmDto>> results = new RemoteResults<IList<AlarmDto>>(
                        (IList<AlarmDto> logObjects) =>
                        {
                            lock (logs)
                            {
                                logs.AddRange(logObjects);
                            }
                        });
                    await logFacade.SearchAlarmsAsync(
                        searchInterval.StartDateTime, searchInterval.EndDateTime, 
                        results, ct);
                }
                else
                {
                    // Every server request is started before any is awaited, so the servers are
                    // queried in parallel.
                    IEnumerable<ServerId> serverIds = serverInformationService.GetAllServerIds();
                    List<Task> tasks = new List<Task>();
                    foreach (ServerId id in serverIds)
                    {
                        IRemoteResults<IList<AlarmDto>> results = new RemoteResults<IList<AlarmDto>>(
                            (IList<AlarmDto> logObjects) =>
                            {
                                lock (logs)
                                {
                                    logs.AddRange(logObjects);
                                }
                            });
                        var task = logFacade.SearchAlarmsFromServerAsync(
                            (ServerIdDto)id, searchInterval.StartDateTime, searchInterval.EndDateTime,
                            results, ct);
                        tasks.Add(task);
                    }
                    // Awaiting rethrows a failure from any server, so one failing server aborts
                    // the whole search into the catch blocks below.
                    await Task.WhenAll(tasks);
                }

                searchAlarmLogs.Clear();
                foreach (AlarmModel alarmModel in logs.Select(Client.Logs.WorkspaceLog.DtoModelConverter.ConvertToAlarmModel))
                {
                    // ServerName stays null when no information is found for the alarm's server.
                    alarmModel.ServerName = serverInformationService.TryGetServerInformation(alarmModel.ServerId)?.Name;
                    searchAlarmLogs.Add(alarmModel);
                }
                Log.Info("Log search complete");
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Log search failed {0}", ex.InnerException);
                // Callers see a communication failure as a LogSearchException, with the original
                // kept as the inner exception.
                throw new LogSearchException("Log search failed", ex);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Log search canceled");
                // Rethrown unchanged so that callers can tell cancellation apart from failure.
                throw;
            }
        }

        public IList<AlarmModel> GetSearchAlarmLogList()
        {
            return searchAlarmLogs;
        }

        public void Start()
        {
            if (developmentFeatures.NewClientStructure)
            {
                eventMessenger.Subscribe<AlarmsChangedEventArgs>(AlarmsChangedEvent);
            }
        }

        public void Stop()
        {
            if (developmentFeatures.NewClientStructure)
            {
                eventMessenger.Unsubscribe<AlarmsChangedEventArgs>(AlarmsChangedEvent);
            }
        }

        /// <summary>
        /// Get latest alarms from all alarm services on all connected servers.
        /// </summary>
        /// <returns>A task</returns>
        public async Task GetLatestAlarmsAsync()
        {
            // Errors from each server are logged and swallowed in the per-server overload, so one
            // unreachable server does not stop the others.
            IEnumerable<ServerId> serverIds = serverInformationService.GetAllServerIds();
            // This method group resolves to the private overload that takes a single ServerId.
            List<Task> tasks = serverIds.Select(GetLatestAlarmsAsync).ToList();
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// For example: null gives "null", an empty sequence gives "None", and two DTOs with Id 5
        /// and a null Id give "id=5, id=null".
        /// </summary>
        public static String ToIdsString(IEnumerable<DBDto> dbDtos)
        {
            if (dbDtos == null)
                return "null";
            if (!dbDtos.Any())
                return "None";

            String[] alarmIds = dbDtos.Select(dbDo => dbDo.Id == null ? "id=null" : "id=" + dbDo.Id).ToArray();
            return string.Join(", ", alarmIds);
        }

        private void AlarmsChangedEvent(AlarmsChangedEventArgs e)
        {
            Log.Info(
                "Received AlarmsChangedEvent. IDs of Added Alarms: {0}. IDs of Changed Alarms: {1}.",
                ToIdsString(e.AddedAlarms),
                ToIdsString(e.UpdatedAlarms));
            lock (syncLock)
            {
                // Updates are applied before additions. Each one is matched by Id against the live
                // list and merged into the existing object, so references held by listeners stay
                // valid. An update with no match is ignored.
                foreach (AlarmModel updatedAlarm in Client.Application.Alarms.DtoModelConverter.ConvertToAlarmModels(e.UpdatedAlarms))
                {
                    updatedAlarm.ServerName = serverInformationService.TryGetServerInformation(updatedAlarm.ServerId)?.Name;
                    AlarmModel existingAlarm = liveAlarmLogs.FirstOrDefault(alarm =>
                    {
                        if (alarm.Id != updatedAlarm.Id)
                            return false;

                        return true;
                    });
                    existingAlarm?.Update(updatedAlarm, true);
                }

                foreach (AlarmModel alarm in Client.Application.Alarms.DtoModelConverter.ConvertToAlarmModels(e.AddedAlarms))
                {
                    alarm.ServerName = serverInformationService.TryGetServerInformation(alarm.ServerId)?.Name;
                    // Inserting each alarm at index 0 in turn reverses the batch: adding [A, B]
                    // leaves B first, then A, then the older entries.
                    liveAlarmLogs.Insert(0, alarm);
                    AlarmLogAdded?.Invoke(this, new AlarmEventArgs(alarm));
                }

                // For example, 1000 entries plus 3 added gives 1003, so three entries are removed
                // from the end, and each removal raises AlarmLogRemoved.
                while (liveAlarmLogs.Count > MaxLogEntries)
                {
                    Log.Info("Removed oldest alarm log entry");
                    // The model is read before RemoveAt so that it can still be passed to the
                    // event.
                    AlarmModel removedModel = liveAlarmLogs.ElementAt(liveAlarmLogs.Count - 1);
                    liveAlarmLogs.RemoveAt(liveAlarmLogs.Count - 1);
                    AlarmLogRemoved?.Invoke(this, new AlarmEventArgs(removedModel));
                }
            }
        }

        private async Task GetLatestAlarmsAsync(ServerId serverId)
        {
            try
            {
                // Asks for up to MaxLogEntries alarms from the server whose id is converted to a
                // Guid.
                ListLatestAlarmsDto latestLogsQuery = new ListLatestAlarmsDto((Guid)serverId, MaxLogEntries);
                // Passed CancellationToken.None, so this fetch cannot be canceled.
                IEnumerable<AlarmDto> dtos = await alarmFacade.GetLatestAsync(latestLogsQuery, CancellationToken.None);
                lock (syncLock)
                {
                    // Appends in the order the server returned them, without trimming.
                    // AlarmLogAdded runs while syncLock is held.
                    foreach (AlarmModel liveAlarm in dtos.Select(Client.Logs.WorkspaceLog.DtoModelConverter.ConvertToAlarmModel))
                    {
                        liveAlarm.ServerName = serverInformationService.TryGetServerInformation(liveAlarm.ServerId)?.Name;
                        liveAlarmLogs.Add(liveAlarm);
                        AlarmLogAdded?.Invoke(this, new AlarmEventArgs(liveAlarm));
                    }
                }
            }
            catch (CommunicationException communicationException)
            {
                // The failure is logged and this server simply adds nothing to the live list.
                Log.Warn("Communication Exception occurred while getting alarms: {0}", communicationException.Message);
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Log.Warn("Unauthorized Access Exception occurred while getting alarms: {0}", unauthorizedAccessException.Message);
            }
        }

    }
}
