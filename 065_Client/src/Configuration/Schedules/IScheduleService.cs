/*
 * Asynchronous schedule access by server: list schedules for all servers, a given set of servers
 * or one server, find one by nullable id, and add, update or remove them. Most calls come in
 * overloads taking a Window or an IViewModelBase as owner, and a ScheduleChanged event is exposed.
 */
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Schedules
{
    public interface IScheduleService
    {
        event EventHandler<EventArgs>? ScheduleChanged;
        Task<IEnumerable<ScheduleModel>> GetAllSchedulesAsync();
        Task<IEnumerable<ScheduleModel>> GetAllSchedulesAsync(IEnumerable<ServerId> serverIds);
        Task<IList<ScheduleModel>> GetSchedulesAsync(Window owner, ServerId serverId);
        /// <summary>
        /// Only this overload of the listing calls accepts a CancellationToken.
        /// </summary>
        Task<IList<ScheduleModel>> GetSchedulesAsync(ServerId serverId, CancellationToken ct);
        Task<ScheduleModel> FindByIdAsync(Window owner, ServerId serverId, int? id);
        Task<ScheduleModel> AddAsync(IViewModelBase owner, ServerId serverId, ScheduleModel schedule);
        Task<ScheduleModel> AddAsync(Window owner, ServerId serverId, ScheduleModel schedule);
        Task UpdateAsync(IViewModelBase owner, ServerId serverId, ScheduleModel schedule);
        Task UpdateAsync(Window owner, ServerId serverId, ScheduleModel schedule);
        /// <summary>
        /// Takes a list so several schedules go in one call, with only an IViewModelBase owner.
        /// </summary>
        Task RemoveAsync(IViewModelBase owner, ServerId serverId, IList<ScheduleModel> schedules);
    }
}
