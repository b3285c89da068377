/*
 * Declares a service contract for the schedule configurations of one server. Each operation names
 * that server by a ServerIdDto and takes a cancellation token.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace WindowsClientApi.Services.RuleHandling
{
    [ServiceContract]
    public interface IScheduleConfigurationsFacade
    {
        Task<IList<ScheduleConfigurationDto>> GetAllScheduleConfigurationsAsync(ServerIdDto serverId, CancellationToken ct);
        /// <summary>
        /// Returns a single ScheduleConfigurationDto for the schedule added.
        /// </summary>
        Task<ScheduleConfigurationDto> AddScheduleConfigurationAsync(ServerIdDto serverId, ScheduleConfigurationDto schedule, CancellationToken ct);
        /// <summary>
        /// Takes a single schedule but returns a list of configurations, as removal does.
        /// </summary>
        Task<IList<ScheduleConfigurationDto>> UpdateScheduleConfigurationAsync(ServerIdDto serverId, ScheduleConfigurationDto schedule, CancellationToken ct);
        Task<IList<ScheduleConfigurationDto>> RemoveScheduleConfigurationsAsync(ServerIdDto serverId, IList<ScheduleConfigurationDto> schedules, CancellationToken ct);
    }
}
