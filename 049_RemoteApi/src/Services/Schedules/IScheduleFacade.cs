using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Schedules.Dtos;

namespace WindowsClientApi.Services.Schedules
{
    /// <summary>
    /// The schedules of a server.
    /// </summary>
    [ServiceContract]
    public interface IScheduleFacade
    {
        Task<IReadOnlyList<ScheduleDto>> GetAllSchedulesAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Returns the schedule as stored, with its id.
        /// </summary>
        Task<ScheduleDto> AddScheduleAsync(ServerIdDto serverId, ScheduleDto schedule, CancellationToken ct);

        /// <summary>
        /// Adds schedules by a key of the caller's; returns the stored schedules by the same keys.
        /// </summary>
        Task<IDictionary<string, ScheduleDto>> AddSchedulesAsync(ServerIdDto serverId, IDictionary<string, ScheduleDto> schedules, CancellationToken ct);

        Task UpdateScheduleAsync(ServerIdDto serverId, ScheduleDto schedule, CancellationToken ct);

        Task RemoveSchedulesAsync(ServerIdDto serverId, IList<ScheduleDto> schedules, CancellationToken ct);
    }
}
