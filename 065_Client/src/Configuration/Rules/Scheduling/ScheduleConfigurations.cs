using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Configuration.Rules.Scheduling
{
    /// <summary>
    /// Implement the <see cref="IScheduleConfigurations"/> interface.
    /// </summary>
    internal class ScheduleConfigurations : IScheduleConfigurations
    {
        #region Fields

        private readonly IScheduleConfigurationsFacade scheduleConfigurationsFacade;
        private readonly IProgressService progressService;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for <see cref="ScheduleConfigurations"/>.
        /// </summary>
        public ScheduleConfigurations(IScheduleConfigurationsFacade scheduleConfigurationsFacade, IProgressService progressService)
        {
            this.scheduleConfigurationsFacade = scheduleConfigurationsFacade;
            this.progressService = progressService;
        }

        #endregion

        #region AddAsync

        /// <summary>
        /// Add a schedule to a Camera.
        /// </summary>
        /// <param name="owner">Progress dialog owner.</param>
        /// <param name="serverId"><see cref="ServerId"/> of the server to add the schedule to.</param>
        /// <param name="schedule">Schedule to add to the Camera..</param>
        /// <returns>The newly added schedule. Will contain a unique id.</returns>
        public Task<ScheduleConfigurationDO> AddAsync(Window owner, ServerId serverId, ScheduleConfigurationDO schedule)
        {
            // Only the dialog owner is checked. A null schedule is passed on to the converter
            // unchecked.
            Parameter.RequiresNotNull(owner);
            
            // The progress service runs the delegate behind a dialog owned by this window and
            // passes the cancellation token on to the facade. Any exception is reported with the
            // error message registered below.
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.ScheduleConfigurations_Title;
                model.Message = Resources.ScheduleConfigurations_Add;
                // The error message is registered for Exception, so it applies to any failure of
                // this call, not only to server errors.
                model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Add);

                // The server assigns the id. The returned DTO is converted back so the caller
                // receives the stored schedule, not the one it passed in.
                var scheduleConfigurationDto = await scheduleConfigurationsFacade.AddScheduleConfigurationAsync((ServerIdDto) serverId, DtoDOConverter.ConvertToDto(schedule), ct);
                return DtoDOConverter.ConvertToDO(scheduleConfigurationDto);
            });
        }

        #endregion

        #region RemoveAsync

        /// <summary>
        /// Remove a list of schedules from the server.
        /// </summary>
        /// <param name="owner">Progress dialog owner.</param>
        /// <param name="serverId"><see cref="ServerId"/> of the server to remove the Schedules from.</param>
        /// <param name="schedules">Schedules to remove from the server.</param>
        /// <returns>A new collection of all schedules on the server.</returns>
        public Task<IList<ScheduleConfigurationDO>> RemoveAsync(Window owner, ServerId serverId, IList<ScheduleConfigurationDto> schedules)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.ScheduleConfigurations_Title;
                model.Message = Resources.ScheduleConfigurations_Remove;
                model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Remove);

                // The server replies with the full remaining schedule list, so callers can rebind
                // to the result without another fetch.
                var scheduleConfigurationDtos = await scheduleConfigurationsFacade.RemoveScheduleConfigurationsAsync((ServerIdDto) serverId, schedules, ct);
                return DtoDOConverter.ConvertToScheduleConfigurationDOList(scheduleConfigurationDtos);
            });
        }

        #endregion

        #region UpdateAsync

        /// <summary>
        /// Update a schedule in the Camera.
        /// </summary>
        /// <param name="owner">Progress dialog owner.</param>
        /// <param name="serverId"><see cref="ServerId"/> of the server to update the schedule to.</param>
        /// <param name="schedule">Schedule to update the Camera with.</param>
        /// <returns>A new collection of all schedules on the server.</returns>
        public Task<IList<ScheduleConfigurationDO>> UpdateAsync(Window owner, ServerId serverId, ScheduleConfigurationDto schedule)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.ScheduleConfigurations_Title;
                model.Message = Resources.ScheduleConfigurations_Update;
                model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Update);
               
                // Like remove, update returns the whole schedule list from the server rather than
                // only the changed entry.
                var scheduleConfigurationDtos = await scheduleConfigurationsFacade.UpdateScheduleConfigurationAsync((ServerIdDto) serverId, schedule, ct);
                return DtoDOConverter.ConvertToScheduleConfigurationDOList(scheduleConfigurationDtos);
            });
        }

        #endregion

        #region GetAsync

        /// <summary>
        /// Get all schedules on a server.
        /// </summary>
        /// <param name="owner">Progress dialog owner.</param>
        /// <param name="serverId">Id of the server the schedules are on.</param>
        /// <returns>All schedules configured on that server.</returns>
        public Task<IList<ScheduleConfigurationDO>> GetSchedulesAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.ScheduleConfigurations_Title;
                model.Message = Resources.ScheduleConfigurations_GetAll;
                model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_GetAll);
                var scheduleConfigurationDtos = await scheduleConfigurationsFacade.GetAllScheduleConfigurationsAsync((ServerIdDto) serverId, ct);
                return DtoDOConverter.ConvertToScheduleConfigurationDOList(scheduleConfigurationDtos);
            });
        }

        #endregion
        
        #region GetAlwaysScheduleAsync

        /// <summary>
        /// Get the schedule marked as isAlwaysSchedule from Camera
        /// </summary>
        /// <param name="owner">Progress dialog owner.</param>
        /// <param name="serverId">Id of the server the schedules are on.</param>
        /// <returns>An instance of ScheduleConfiguration for the schedule with ScheduleType AlwaysSchedule,null if it does not exist.</returns>
        public async Task<ScheduleConfigurationDO> GetAlwaysScheduleAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);

            // Fetching the list opens its own progress dialog with the get-all title and error
            // text. This method adds no dialog of its own.
            var schedules = await GetSchedulesAsync(owner, serverId);
            // GetSchedulesAsync does not null-check the converted list itself, so a null list must
            // be handled here instead of letting FirstOrDefault throw.
            if (schedules == null)
            {
                return null;
            }
            // Only the first AlwaysSchedule entry is taken; if the server returns several, the
            // rest are ignored.
            var alwaysSchedule = schedules.FirstOrDefault(schedule => schedule.ScheduleType == ScheduleTypeDto.AlwaysSchedule);
            if (alwaysSchedule != null)
            {
                // The server's own name for the always schedule is replaced by the localized
                // display text. The DO comes from a fresh list converted on each call, so renaming
                // it here changes only the object handed back.
                alwaysSchedule.Name = Resources.ScheduleConfigurations_AlwaysScheduleText;
            }
            return alwaysSchedule;
        }

        #endregion

        #region FindByIdAsync

        /// <summary>
        /// Get a specific schedule on a server.
        /// </summary>
        /// <param name="owner">Progress dialog owner.</param>
        /// <param name="serverId">Id of the server the schedule is on.</param>
        /// <param name="id">The id of the schedule to find.</param>
        /// <returns>The specified schedule if it exists, otherwies null.</returns>
        public async Task<ScheduleConfigurationDO> FindByIdAsync(Window owner, ServerId serverId, int? id)
        {
            // A missing id short-circuits before any server call, so no progress dialog is shown
            // and null is returned.
            if (!id.HasValue)
                return null;

            // Every lookup fetches the whole schedule list from the server under its own progress
            // dialog. Nothing is cached between calls.
            var schedules = await GetSchedulesAsync(owner, serverId);
            // The int? id is compared to item.Id through lifted equality, so only an item with the
            // same numeric id matches. If the list is null or holds no match, the result is null.
            return schedules?.FirstOrDefault(item => item.Id == id);
        }

        #endregion
    }
}
