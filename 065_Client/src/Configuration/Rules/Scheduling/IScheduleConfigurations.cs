using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Configuration.Rules.Scheduling
{
    /// <summary>
    /// The schedule configurations of a server as ScheduleConfigurationDO, each call behind a progress dialog.
    /// </summary>
    public interface IScheduleConfigurations
    {
        Task<ScheduleConfigurationDO> AddAsync(Window owner, ServerId serverId, ScheduleConfigurationDO schedule);

        Task<IList<ScheduleConfigurationDO>> RemoveAsync(Window owner, ServerId serverId, IList<ScheduleConfigurationDto> schedules);

        Task<IList<ScheduleConfigurationDO>> UpdateAsync(Window owner, ServerId serverId, ScheduleConfigurationDto schedule);

        Task<IList<ScheduleConfigurationDO>> GetSchedulesAsync(Window owner, ServerId serverId);

        Task<ScheduleConfigurationDO> GetAlwaysScheduleAsync(Window owner, ServerId serverId);

        Task<ScheduleConfigurationDO> FindByIdAsync(Window owner, ServerId serverId, int? id);
    }
}
