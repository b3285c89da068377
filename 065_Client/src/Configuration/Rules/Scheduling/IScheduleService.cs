using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Configuration.Rules.Scheduling
{
    /// <summary>
    /// Service to handle schedules as schedule configuration models (the rules' generation; the schedules page uses
    /// Client.Configuration.Schedules.IScheduleService).
    /// </summary>
    public interface IScheduleService
    {
        event EventHandler<EventArgs> ScheduleChanged;

        Task<IList<ScheduleConfigurationModel>> GetSchedulesAsync(ServerId serverId, CancellationToken ct);

        Task<IEnumerable<ScheduleConfigurationModel>> GetAllSchedulesAsync();

        Task<IEnumerable<ScheduleConfigurationModel>> GetAllSchedulesAsync(IEnumerable<ServerId> serverIds);

        Task<IList<ScheduleConfigurationModel>> GetSchedulesAsync(Window owner, ServerId serverId);

        Task<ScheduleConfigurationModel> AddAsync(IViewModelBase owner, ServerId serverId, ScheduleConfigurationModel schedule);

        Task<ScheduleConfigurationModel> AddAsync(Window owner, ServerId serverId, ScheduleConfigurationModel schedule);

        Task<IList<ScheduleConfigurationModel>> UpdateAsync(IViewModelBase owner, ServerId serverId, ScheduleConfigurationDto schedule);

        Task<IList<ScheduleConfigurationModel>> UpdateAsync(Window owner, ServerId serverId, ScheduleConfigurationDto schedule);

        Task<IList<ScheduleConfigurationModel>> RemoveAsync(IViewModelBase owner, ServerId serverId, IList<ScheduleConfigurationDto> schedules);

        Task<ScheduleConfigurationModel> GetAlwaysScheduleAsync(Window owner, ServerId serverId);

        Task<ScheduleConfigurationModel> FindByIdAsync(Window owner, ServerId serverId, int? id);
    }
}
