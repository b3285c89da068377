/*
 * Fetches, adds, updates and removes schedules on one or more servers through the schedule facade,
 * converting between DTOs and ScheduleModel with ScheduleDtoModelConverter. Single-server reads
 * through a window and all writes run inside the progress service, which is handed a callback that
 * sets title, message and error text on the progress model before calling the facade with the
 * token it supplies. Multi-server reads resolve server information first and then query each
 * server in turn, logging and skipping any server that fails so partial results are still
 * returned. Each write that completes raises ScheduleChanged.
 */
namespace Client.Configuration.Schedules.Private {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Common.Telemetering;
    using Client.Configuration.Schedules.Models;
    using Client.Properties;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Services.Schedules;
    using WindowsClientApi.Services.Schedules.Dtos;

    [SingleInstance]
    internal class ScheduleService : IScheduleService {
        private readonly IScheduleFacade scheduleFacade;
        private readonly IProgressService progressService;
        private readonly IServerInformationService serverInformationService;

        public ScheduleService(
            IScheduleFacade scheduleFacade,
            IProgressService progressService,
            IServerInformationService serverInformationService) {
            this.scheduleFacade = scheduleFacade;
            this.progressService = progressService;
            this.serverInformationService = serverInformationService;
        }

        /// <summary>
        /// Raised after an add, update or remove whose facade call completed, never after reads;
        /// handlers always receive EventArgs.Empty.
        /// </summary>
        public event EventHandler<EventArgs>? ScheduleChanged;

        /// <summary>
        /// Queries every server the server information service knows; if that lookup itself throws
        /// a non-fatal exception, an empty list is returned instead of propagating.
        /// </summary>
        public async Task<IEnumerable<ScheduleModel>> GetAllSchedulesAsync()
        {
            List<ServerInformation> serverInformationList;
            try {
                serverInformationList = this.serverInformationService.GetAllServerInformation().ToList();
            }
            catch (Exception ex) when (ex.IsNotFatal()) {
                Log.Warn($"Failed to get all schedules from the server, could not retrieve server information: {ex}");
                return new List<ScheduleModel>();
            }

            return await GetSchedulesAsync(serverInformationList);
        }

        /// <summary>
        /// Limited to the given ids; an id that TryGetServerInformation cannot resolve yields null
        /// and is filtered out, so an unknown id contributes nothing rather than failing the whole
        /// call.
        /// </summary>
        public async Task<IEnumerable<ScheduleModel>> GetAllSchedulesAsync(IEnumerable<ServerId> serverIds)
        {
            List<ServerInformation> serverInformationList;
            try {
                serverInformationList = serverIds.Select(serverId => this.serverInformationService.TryGetServerInformation(serverId)).Where(serverInformation => serverInformation != null).ToList();
            }
            catch (Exception ex) when (ex.IsNotFatal()) {
                Log.Warn($"Failed to get all schedules from the server, could not retrieve server information: {ex}");
                return new List<ScheduleModel>();
            }

            return await GetSchedulesAsync(serverInformationList);
        }

        /// <summary>
        /// Unlike the multi-server reads, exceptions from the facade reach the caller, no progress
        /// is shown, and no server name is passed to the converter.
        /// </summary>
        public async Task<IList<ScheduleModel>> GetSchedulesAsync(ServerId serverId, CancellationToken ct)
        {
            var schedule = await this.scheduleFacade.GetAllSchedulesAsync((ServerIdDto)serverId, ct);
            return ScheduleDtoModelConverter.ToScheduleModels(schedule);
        }

        /// <summary>
        /// Runs the cancellable single-server read inside the progress service, tied to the given
        /// owner window.
        /// </summary>
        public Task<IList<ScheduleModel>> GetSchedulesAsync(Window owner, ServerId serverId) {
            Parameter.RequiresNotNull(owner);
            return this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) => {
                    model.Title = Resources.Schedules;
                    model.Message = Resources.RetrievingSchedules;
                    // Registered before the facade call so the failure text is already in place
                    // while the read runs.
                    model.AddErrorMessage<Exception>(Resources.FailedToRetrieveSchedules);
                    return await GetSchedulesAsync(serverId, ct);
                },
                UserInteractionTelemetryResources.RetrievingSchedules);
        }

        /// <summary>
        /// A null id returns null without contacting the server; otherwise all schedules for the
        /// server are fetched and the first with a matching Id is returned, or null if none
        /// matches.
        /// </summary>
        public async Task<ScheduleModel?> FindByIdAsync(Window owner, ServerId serverId, int? id) {
            if (!id.HasValue) {
                return null;
            }

            var schedules = await GetSchedulesAsync(owner, serverId);
            // The null-conditional makes a null list from the progress call yield null as well.
            return schedules?.FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// This overload and the Window one differ only in the owner type handed to the progress
        /// service; both reuse the same add callback.
        /// </summary>
        public Task<ScheduleModel> AddAsync(IViewModelBase owner, ServerId serverId, ScheduleModel schedule) {
            Parameter.RequiresNotNull(owner);
            return this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                GetAddScheduleFunc(serverId, schedule),
                UserInteractionTelemetryResources.AddingSchedule);
        }

        public Task<ScheduleModel> AddAsync(Window owner, ServerId serverId, ScheduleModel schedule) {
            Parameter.RequiresNotNull(owner);
            return this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                GetAddScheduleFunc(serverId, schedule),
                UserInteractionTelemetryResources.AddingSchedule);
        }

        /// <summary>
        /// As with adding, the view-model and Window overloads share one update callback.
        /// </summary>
        public Task UpdateAsync(IViewModelBase owner, ServerId serverId, ScheduleModel schedule) {
            Parameter.RequiresNotNull(owner);
            return this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                GetUpdateScheduleFunc(serverId, schedule),
                UserInteractionTelemetryResources.UpdatingSchedule);
        }

        public Task UpdateAsync(Window owner, ServerId serverId, ScheduleModel schedule) {
            Parameter.RequiresNotNull(owner);
            return this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                GetUpdateScheduleFunc(serverId, schedule),
                UserInteractionTelemetryResources.UpdatingSchedule);
        }

        /// <summary>
        /// All given schedules are removed in a single facade call for one server.
        /// </summary>
        public Task RemoveAsync(IViewModelBase owner, ServerId serverId, IList<ScheduleModel> schedules) {
            Parameter.RequiresNotNull(owner);
            return this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                GetRemoveSchedulesFunc(serverId, schedules),
                UserInteractionTelemetryResources.RemovingSchedule);
        }

        /// <summary>
        /// Servers are queried one after another with no cancellation; a non-fatal failure on one
        /// server is logged with its name and the loop moves on, so the result holds schedules only
        /// from servers that answered.
        /// </summary>
        private async Task<IEnumerable<ScheduleModel>> GetSchedulesAsync(List<ServerInformation> serverInformationList) {
            List<ScheduleModel> schedules = new List<ScheduleModel>();
            foreach (var serverId in serverInformationList.Select(s => s.ServerId)) {
                // The name is looked up by id in the same list, so if ids repeat, the first
                // matching entry's name is used each time.
                string? serverName = serverInformationList.FirstOrDefault(s => s.ServerId == serverId)?.Name;
                try {
                    var schedule = await this.scheduleFacade.GetAllSchedulesAsync((ServerIdDto)serverId, CancellationToken.None);
                    // Unlike the single-server read, the server name is passed to the converter
                    // along with the DTOs.
                    schedules.AddRange(ScheduleDtoModelConverter.ToScheduleModels(schedule, serverName));
                }
                catch (Exception ex) when (ex.IsNotFatal()) {
                    Log.Warn($"Failed to get all schedules for the server {serverName}: {ex}");
                }
            }

            return schedules;
        }

        /// <summary>
        /// Builds the add callback: it sets progress text, converts the model to a DTO, adds it on
        /// the server, raises ScheduleChanged and returns a model built from the facade's result,
        /// not the one passed in.
        /// </summary>
        private Func<IProgressViewModel, CancellationToken, Task<ScheduleModel>> GetAddScheduleFunc(ServerId serverId, ScheduleModel schedule) {
            return async (model, ct) => {
                model.Title = Resources.Schedules;
                model.Message = Resources.AddingSchedule;
                model.AddErrorMessage<Exception>(Resources.FailedToAddSchedule);
                var scheduleDto = ScheduleDtoModelConverter.ToScheduleDto(schedule);
                var result = await this.scheduleFacade.AddScheduleAsync((ServerIdDto)serverId, scheduleDto, ct);
                // Reached only after the facade call returns; if that call throws, listeners are
                // not notified.
                this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
                return ScheduleDtoModelConverter.ToScheduleModel(result);
            };
        }

        /// <summary>
        /// Same steps as the add callback, but the facade returns nothing, so the callback yields
        /// no result.
        /// </summary>
        private Func<IProgressViewModel, CancellationToken, Task> GetUpdateScheduleFunc(ServerId serverId, ScheduleModel schedule) {
            return async (model, ct) => {
                model.Title = Resources.Schedules;
                model.Message = Resources.UpdatingSchedule;
                model.AddErrorMessage<Exception>(Resources.FailedToUpdateSchedule);
                var scheduleDto = ScheduleDtoModelConverter.ToScheduleDto(schedule);
                await this.scheduleFacade.UpdateScheduleAsync((ServerIdDto)serverId, scheduleDto, ct);
                this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
                return;
            };
        }

        /// <summary>
        /// Converts the whole list before one facade call; an empty list is still sent and still
        /// raises ScheduleChanged.
        /// </summary>
        private Func<IProgressViewModel, CancellationToken, Task> GetRemoveSchedulesFunc(ServerId serverId, IList<ScheduleModel> schedules) {
            return async (model, ct) => {
                model.Title = Resources.Schedules;
                model.Message = Resources.RemovingSchedules;
                model.AddErrorMessage<Exception>(Resources.FailedToRemoveSchedules);
                var scheduleDtos = schedules.Select(ScheduleDtoModelConverter.ToScheduleDto).ToList();
                await this.scheduleFacade.RemoveSchedulesAsync((ServerIdDto)serverId, scheduleDtos, ct);
                this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
                return;
            };
        }
    }
}
