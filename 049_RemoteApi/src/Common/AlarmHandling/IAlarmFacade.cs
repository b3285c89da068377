/*
 * Declares the alarm service contract. It covers queries for unacknowledged and recent alarms,
 * acknowledgement, reading and writing a server's system alarm notification settings, and saving,
 * copying and starting a data download of alarm procedures. Every method returns a Task and takes
 * a CancellationToken.
 */
namespace WindowsClientApi.Common.AlarmHandling
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    [ServiceContract]
    [Acm]
    public interface IAlarmFacade
    {
        /// <summary>
        /// The wanted alarm count travels inside an IdDto rather than as an int, unlike in
        /// GetUnacknowledgedOfLatestAsync.
        /// </summary>
        Task<IEnumerable<AlarmDto>> GetLatestUnacknowledgedAsync(IdDto numberOfAlarmsDto, CancellationToken ct);

        Task<IEnumerable<AlarmDto>> GetUnacknowledgedOfLatestAsync(
            IEnumerable<ServerIdDto> serverIds,
            int numberOfAlarms,
            CancellationToken ct);

        /// <summary>
        /// The server's alarms of the last seven days (for the system report).
        /// </summary>
        Task<IEnumerable<AlarmDto>> GetAlarmsDuringLastWeekAsync(ServerIdDto serverId, CancellationToken ct);

        Task<SystemAlarmNotificationDto> GetSystemAlarmNotificationAsync(ServerIdDto serverId, CancellationToken ct);
        Task SetSystemAlarmNotificationAsync(ServerIdDto serverId, SystemAlarmNotificationDto alarmNotificationDto, CancellationToken ct);
        /// <summary>
        /// Returns only a Guid, not the procedure data itself.
        /// </summary>
        Task<System.Guid> InitiateAlarmProcedureDataDownloadAsync(IdDto alarmProcedureId, CancellationToken ct);
        Task<AlarmProcedureDto> SaveAlarmProcedureAsync(ServerIdDto serverId, AlarmProcedureConfigurationDto dto, CancellationToken ct);
        /// <summary>
        /// Copies the alarm procedure (for a copied rule's alarm action); returns the copy.
        /// </summary>
        Task<AlarmProcedureDto> CopyAlarmProcedureAsync(IdDto alarmProcedureId, CancellationToken ct);
        /// <summary>
        /// Takes whole AlarmDto objects, despite the parameter name.
        /// </summary>
        Task AcknowledgeAlarmsAsync(IList<AlarmDto> alarmIds, CancellationToken ct);
    }
}
