namespace WindowsClientApi.Common.LogHandling
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.AlarmHandling;
    using WindowsClientApi.Common.LogHandling.Dtos;
    using WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Log entry addition and search. Search results are pushed through remote result callbacks
    /// rather than returned.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface ILogFacade
    {
        /// <summary>
        /// This operation takes no cancellation token.
        /// </summary>
        Task AddUserTriggedEntriesAsync(ServerIdDto serverId, IList<AddLogObjectDto> entries);

        /// <summary>
        /// Writes what the user did in the client (playback, exports, web tabs...) to the server's audit log.
        /// </summary>
        Task AddClientAuditLogEntryAsync(ServerIdDto serverId, IList<AddAuditLogDto> entries);

        /// <summary>
        /// Searches one server. Log entries and alarms found in the interval go to separate result
        /// channels.
        /// </summary>
        Task SearchLogsFromServerAsync(ServerIdDto serverId, DateTime startTime, DateTime endTime, IRemoteResults<IList<LogObjectDto>> logRemoteResults, IRemoteResults<IList<AlarmDto>> alarmRemoteResults, CancellationToken ct);
        
        /// <summary>
        /// The same search without a server id.
        /// </summary>
        Task SearchAsync(DateTime startTime, DateTime endTime, IRemoteResults<IList<LogObjectDto>> logRemoteResults, IRemoteResults<IList<AlarmDto>> alarmRemoteResults, CancellationToken ct);

        /// <summary>
        /// One page (of pageSize entries, the first page is 0) of the logs of the kinds asked for between the two
        /// times whose texts contain the filter (every entry when it is empty), newest first.
        /// </summary>
        Task<IList<LogDto>> SearchLogsFromServerAsync(IList<ServerIdDto> serverIds, DateTime startTime, DateTime endTime, string filter, bool searchAlarms, bool searchAudits, bool searchEvents, int page, int pageSize, CancellationToken ct);

        /// <summary>
        /// The newest entries of the servers, at most maxLogs log entries and maxAlarms alarms of each, into the
        /// separate result channels: what a live log list starts with.
        /// </summary>
        Task SearchLiveLogsFromServerAsync(IList<ServerIdDto> serverIds, IRemoteResults<IList<LogObjectDto>> logRemoteResults, IRemoteResults<IList<AlarmDto>> alarmRemoteResults, int maxLogs, int maxAlarms, CancellationToken ct);

        /// <summary>
        /// The number of entries <see cref="SearchLogsFromServerAsync(IList{ServerIdDto}, DateTime, DateTime, string, bool, bool, bool, int, int, CancellationToken)"/>
        /// finds, one count per server.
        /// </summary>
        Task<IList<long>> GetCountOfLogsFromServerAsync(IList<ServerIdDto> serverIds, DateTime startTime, DateTime endTime, string filter, bool searchAlarms, bool searchAudits, bool searchEvents, CancellationToken ct);
    }
}
