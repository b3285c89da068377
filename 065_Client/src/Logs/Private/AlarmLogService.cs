/*
 * Supplies alarm entries to the log views, keeping a live list of AlarmModel through
 * LogBaseService, keyed by server id, and running interval searches across every known server.
 * Live entries arrive on two paths: when a server is added, its latest alarms, up to
 * MaxLogEntries, are fetched and added; and, only when the NewClientStructure development feature
 * is on, AlarmsChangedEvents received between Start and Stop update matching live entries and add
 * new ones. DTOs are converted to AlarmModel with the server's name looked up by server id, which
 * is null for an unknown server.
 */
namespace Client.Logs.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using Client.Application.Alarms;
    using Client.Common.UI.Controls.DateTimePicker;
    using Client.Logs.WorkspaceLog;

    using CA.Core.FeatureToggling;
    using CA.Core.Remoting;

    using WindowsClientApi.Common;
    using WindowsClientApi.Common.AlarmHandling;
    using WindowsClientApi.Common.LogHandling;
    using WindowsClientApi.Common.ServerManagement;

    // the Logs feed interface (Client.Application.Alarms has another IAlarmLogService, for the alarm list view models)
    using IAlarmLogService = Client.Logs.IAlarmLogService;

    [SingleInstance]
    public class AlarmLogService : LogBaseService<AlarmModel>, IAlarmLogService
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly ILogFacade logFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IAlarmFacade alarmFacade;

        /// <summary>
        /// The ServerAdded subscription is made here, not in Start, so the latest alarms are
        /// fetched for servers added at any time after construction, whether or not Start was
        /// called.
        /// </summary>
        public AlarmLogService(
            IEventMessenger eventMessenger,
            IDevelopmentFeatures developmentFeatures,
            ILogFacade logFacade,
            IServerInformationService serverInformationService,
            IAlarmFacade alarmFacade)
            : base(a => a.ServerId, serverInformationService)
        {
            this.eventMessenger = eventMessenger;
            this.developmentFeatures = developmentFeatures;
            this.logFacade = logFacade;
            this.serverInformationService = serverInformationService;
            this.alarmFacade = alarmFacade;

            serverInformationService.ServerAdded += HandleServerAdded;
        }

        public void Start()
        {
            // Start and Stop test the same flag, so the subscribe and the unsubscribe stay paired
            // as long as the flag does not change between them.
            if (this.developmentFeatures.NewClientStructure)
            {
                this.eventMessenger.Subscribe<AlarmsChangedEventArgs>(this.HandleChangedAlarms);
            }
        }

        public void Stop()
        {
            if (this.developmentFeatures.NewClientStructure)
            {
                this.eventMessenger.Unsubscribe<AlarmsChangedEventArgs>(this.HandleChangedAlarms);
            }
        }

        /// <summary>
        /// Asks every known server for alarms in the interval; each batch from the remote callback
        /// is converted and posted to results, and the method then awaits WhenPostedAsync on the
        /// same token before returning.
        /// </summary>
        protected override async Task SearchFunctionAsync(DateTimeInterval searchInterval, IResults<List<AlarmModel>> results, CancellationToken ct)
        {
            var alarmResults = new RemoteResults<IList<AlarmDto>>(alarmDtos =>
            {
                var alarms = new List<AlarmModel>();
                foreach (var alarmDto in alarmDtos)
                {
                    var alarm = alarmDto.ConvertToAlarmModel(serverInformationService.TryGetServerInformation((ServerId)alarmDto.ServerId)?.Name);
                    alarms.Add(alarm);
                }

                results.Post(alarms);
            });

            await this.logFacade.SearchAlarmsFromServerAsync(serverInformationService.GetAllServerIds().Convert(serverId => new ServerIdDto((Guid)serverId)), searchInterval.StartDateTime, searchInterval.EndDateTime, alarmResults, ct);
            await results.WhenPostedAsync(ct);
        }

        /// <summary>
        /// Updates are applied before additions; an update changes only the first live entry with
        /// the same Id and ServerId, and one whose alarm is not in the live list is dropped rather
        /// than added.
        /// </summary>
        private void HandleChangedAlarms(AlarmsChangedEventArgs e)
        {
            Log.Info(
                "Received AlarmsChangedEvent. IDs of Added Alarms: {0}. IDs of Changed Alarms: {1}.",
                ToIdsString(e.AddedAlarms),
                ToIdsString(e.UpdatedAlarms));

            foreach (var updatedAlarm in e.UpdatedAlarms)
            {
                var newAlarm = updatedAlarm.ConvertToAlarmModel(serverInformationService.TryGetServerInformation((ServerId)updatedAlarm.ServerId)?.Name);
                var match = GetLiveLogList()
                    .FirstOrDefault(alarm => alarm.Id == newAlarm.Id && alarm.ServerId == newAlarm.ServerId);
                match?.Update(newAlarm, true);
            }

            foreach (var addedAlarm in e.AddedAlarms)
            {
                var alarmModel = addedAlarm.ConvertToAlarmModel(serverInformationService.TryGetServerInformation((ServerId)addedAlarm.ServerId)?.Name);
                AddNewLiveLog(alarmModel);
            }
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                // One fetch is started per added server without awaiting it; faults go to
                // FailOnFaulted.
                this.GetLatestAlarmsAsync(serverId).FailOnFaulted();
            }
        }

        private async Task GetLatestAlarmsAsync(ServerId serverId)
        {
            try
            {
                // Asks the server for at most MaxLogEntries of its latest alarms.
                var dto = new ListLatestAlarmsDto((Guid)serverId, MaxLogEntries);
                var resultDtos = await this.alarmFacade.GetLatestAsync(dto, CancellationToken.None);
                string serverName = this.serverInformationService.TryGetServerInformation(serverId)?.Name;
                var liveLogModels = resultDtos.Select(a => a.ConvertToAlarmModel(serverName));
                foreach (var liveLogModel in liveLogModels)
                {
                    AddNewLiveLog(liveLogModel);
                }
            }
            catch (CommunicationException e)
            {
                Log.Warn("Communication Exception occurred while getting alarms: {0}", e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn("Unauthorized Access Exception occurred while getting alarms: {0}", e.Message);
            }
        }

        /// <summary>
        /// Formats IDs for the log line: a null sequence gives "null", an empty one "None",
        /// otherwise e.g. IDs 5 and null give "id=5, id=null".
        /// </summary>
        private static string ToIdsString(IEnumerable<DBDto> dbDtos)
        {
            if (dbDtos == null)
            {
                return "null";
            }

            if (dbDtos.Any() == false)
            {
                return "None";
            }

            var ids = dbDtos.Select(dbDo => dbDo.Id == null ? "id=null" : "id=" + dbDo.Id).ToArray();
            return string.Join(", ", ids);
        }
    }
}
