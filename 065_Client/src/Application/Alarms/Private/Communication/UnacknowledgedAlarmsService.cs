using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms.Private.UI;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Application.Alarms.Private.Communication
{
    /// <summary>
    /// Reads a server's latest unacknowledged alarms as alarm log items named after the server.
    /// </summary>
    public class UnacknowledgedAlarmsService : IUnacknowledgedAlarmsService
    {
        /// <summary>
        /// The alarm list shows at most this many alarms (AlarmConcurrentObservableCollection).
        /// </summary>
        private const int MaxNbrOfAlarms = 100;

        private readonly IAlarmFacade alarmFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly Func<AlarmDto, string, AlarmLogItemViewModel> alarmLogItemViewModelProvider;

        public UnacknowledgedAlarmsService(
            IAlarmFacade alarmFacade,
            IServerInformationService serverInformationService,
            Func<AlarmDto, string, AlarmLogItemViewModel> alarmLogItemViewModelProvider)
        {
            this.alarmFacade = alarmFacade;
            this.serverInformationService = serverInformationService;
            this.alarmLogItemViewModelProvider = alarmLogItemViewModelProvider;
        }

        public async Task<IReadOnlyList<AlarmLogItemViewModel>> GetLatestUnacknowledgedAlarmsAsync(ServerId serverId)
        {
            IEnumerable<AlarmDto> alarms = await alarmFacade.GetUnacknowledgedOfLatestAsync(
                new[] { new ServerIdDto((Guid)serverId) }, MaxNbrOfAlarms, CancellationToken.None);
            string serverName = serverInformationService.TryGetServerInformation(serverId)?.Name;

            return alarms.Select(alarm => alarmLogItemViewModelProvider.Invoke(alarm, serverName)).ToList();
        }
    }
}
