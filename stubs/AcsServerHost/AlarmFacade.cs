// Stand-in for the ACS server's alarm facade: the server's alarms as the client's alarm list reads and
// acknowledges them (latest unacknowledged, acknowledge); the rest (alarm procedures, notification settings, the
// system report's week of alarms) is not served.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.ServerManagement;

namespace AcsServerHost
{
    public sealed class AlarmFacade : IAlarmFacade
    {
        private readonly List<AlarmDto> alarms = new List<AlarmDto>();
        private readonly Guid serverId;

        public AlarmFacade(Guid serverId)
        {
            this.serverId = serverId;
        }

        /// <summary>
        /// Adds an unacknowledged alarm with the given title and returns it.
        /// </summary>
        public AlarmDto Raise(string title)
        {
            lock (alarms)
            {
                var alarm = new AlarmDto(serverId, alarms.Count + 1, 1) { Title = title, Timestamp = DateTime.UtcNow };
                alarms.Add(alarm);
                return alarm;
            }
        }

        public Task<IEnumerable<AlarmDto>> GetLatestUnacknowledgedAsync(IdDto numberOfAlarmsDto, CancellationToken ct) => Task.FromResult(LatestUnacknowledged(numberOfAlarmsDto.Id));

        public Task<IEnumerable<AlarmDto>> GetUnacknowledgedOfLatestAsync(IEnumerable<ServerIdDto> serverIds, int numberOfAlarms, CancellationToken ct) =>
            Task.FromResult(serverIds.Any(s => s.ServerId == serverId) ? LatestUnacknowledged(numberOfAlarms) : Enumerable.Empty<AlarmDto>());

        public Task AcknowledgeAlarmsAsync(IList<AlarmDto> alarmIds, CancellationToken ct)
        {
            lock (alarms)
            {
                foreach (var alarm in alarms.Where(a => alarmIds.Any(acknowledged => acknowledged.Id == a.Id)))
                {
                    alarm.Acknowledged = true;
                }
            }

            return Task.CompletedTask;
        }

        public Task<IEnumerable<AlarmDto>> GetAlarmsDuringLastWeekAsync(ServerIdDto serverId, CancellationToken ct) => throw NotServed();

        public Task<SystemAlarmNotificationDto> GetSystemAlarmNotificationAsync(ServerIdDto serverId, CancellationToken ct) => throw NotServed();

        public Task SetSystemAlarmNotificationAsync(ServerIdDto serverId, SystemAlarmNotificationDto alarmNotificationDto, CancellationToken ct) => throw NotServed();

        public Task<Guid> InitiateAlarmProcedureDataDownloadAsync(IdDto alarmProcedureId, CancellationToken ct) => throw NotServed();

        public Task<AlarmProcedureDto> SaveAlarmProcedureAsync(ServerIdDto serverId, AlarmProcedureConfigurationDto dto, CancellationToken ct) => throw NotServed();

        public Task<AlarmProcedureDto> CopyAlarmProcedureAsync(IdDto alarmProcedureId, CancellationToken ct) => throw NotServed();

        private IEnumerable<AlarmDto> LatestUnacknowledged(int numberOfAlarms)
        {
            lock (alarms)
            {
                return alarms.Where(a => !a.Acknowledged).OrderByDescending(a => a.Timestamp).Take(numberOfAlarms).ToList();
            }
        }

        private static NotSupportedException NotServed() => new NotSupportedException("Only the alarm list (latest unacknowledged, acknowledge) is served by the stand-in");
    }
}
