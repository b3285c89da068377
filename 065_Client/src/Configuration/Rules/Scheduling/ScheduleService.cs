using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Configuration.Rules.Scheduling
{
	/// <summary>
	/// Service to handle schedules.
	/// </summary>
	[SingleInstance]
	internal class ScheduleService : IScheduleService
	{
		private readonly IScheduleConfigurationsFacade scheduleConfigurationsFacade;
		private readonly IProgressService progressService;
		private readonly IServerInformationService serverInformationService;

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="Client.Configuration.Rules.Scheduling.ScheduleService"/> 
		/// class.
		/// </summary>
		/// <param name="scheduleConfigurationsFacade">The schedule services facade.</param>
		/// <param name="progressService">The progress service to display progress to the user.</param>
		/// <param name="serverInformationService">The server information service.</param>
		public ScheduleService(
			IScheduleConfigurationsFacade scheduleConfigurationsFacade,
			IProgressService progressService,
			IServerInformationService serverInformationService)
		{
			this.scheduleConfigurationsFacade = scheduleConfigurationsFacade;
			this.progressService = progressService;
			this.serverInformationService = serverInformationService;
		}

		/// <inheritdoc />
		public event EventHandler<EventArgs> ScheduleChanged;

		/// <summary>
		/// Retrieve all schedules for a server.
		/// </summary>
		/// <param name="serverId">The ID of the server to retrieve schedules for.</param>
		/// <param name="ct">The cancellation token to use.</param>
		/// <returns>A task that represents the get operation.</returns>
		public async Task<IList<ScheduleConfigurationModel>> GetSchedulesAsync(
			ServerId serverId, CancellationToken ct)
		{
			// Unlike the multi-server overloads, errors from the facade are not caught here and
			// reach the caller.
			IList<ScheduleConfigurationDto> schedulesDto = 
				await this.scheduleConfigurationsFacade.GetAllScheduleConfigurationsAsync(
				serverId, ct);
			
			return DtoModelConverter.ConvertToScheduleConfigurationModelList(schedulesDto);
		}
		
		/// <summary>
		/// Retrieve all schedules.
		/// </summary>
		/// <returns>A task that represents the get operation.</returns>
		public async Task<IEnumerable<ScheduleConfigurationModel>> GetAllSchedulesAsync()
		{
			List<ServerInformation> infos;
			try
			{
				infos = this.serverInformationService.GetAllServerInformation().ToList();
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn(e);
				return new List<ScheduleConfigurationModel>();
			}

			return await this.GetSchedulesAsync(infos);
		}

		/// <summary>
		/// Retrieve all schedules.
		/// </summary>
		/// <param name="serverIds">The IDs of the servers to retrieve schedules for.</param>
		/// <returns>A task that represents the get operation.</returns>
		public async Task<IEnumerable<ScheduleConfigurationModel>> GetAllSchedulesAsync(IEnumerable<ServerId> serverIds)
		{
			List<ServerInformation> infos = new List<ServerInformation>();
			try
			{
				foreach (var serverId in serverIds)
				{
					// Ids with no known server information are dropped silently; if all are
					// unknown the result is empty.
					var info = this.serverInformationService.TryGetServerInformation(serverId);
					if (info != null)
					{
						infos.Add(info);
					}
				}
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn(e);
				return new List<ScheduleConfigurationModel>();
			}
			
			return await this.GetSchedulesAsync(infos);
		}

		/// <summary>
		/// Retrieve all schedules with a progress dialog.
		/// </summary>
		/// <param name="owner">The owner window for the progress dialog.</param>
		/// <param name="serverId">The ID of the server to retrieve schedules for.</param>
		/// <returns>A task that represents the get operation.</returns>
		public Task<IList<ScheduleConfigurationModel>> GetSchedulesAsync(Window owner, ServerId serverId)
		{
			// Checked before the dialog is shown, so a null owner fails at once instead of inside
			// the progress service.
			Parameter.RequiresNotNull(owner);
			// The progress model's error message is set inside the delegate, so the same title and
			// failure text appear whatever path shows the dialog.
			return this.progressService.ShowProgressWithTelemetryAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = Resources.ScheduleConfigurations_Title;
					model.Message = Resources.ScheduleConfigurations_GetAll;
					// Registering the message for Exception makes the dialog show this text for
					// any failure of the work below.
					model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_GetAll);
					return await this.GetSchedulesAsync(serverId, ct);
				},
				UserInteractionTelemetryResources.RetrievingScheduleConfiguration);
		}

		/// <summary>
		/// Add a schedule.
		/// </summary>
		/// <param name="owner">The owner for the dialog.</param>
		/// <param name="serverId">The ID of the server to add the schedule for.</param>
		/// <param name="schedule">The schedule to add.</param>
		/// <returns>A task that represents the add operation.</returns>
		public Task<ScheduleConfigurationModel> AddAsync(IViewModelBase owner, ServerId serverId, ScheduleConfigurationModel schedule)
		{
			// The view-model overload runs the same add as the Window overload; keep both in step
			// when changing either.
			Parameter.RequiresNotNull(owner);
			return this.progressService.ShowProgressWithTelemetryAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = Resources.ScheduleConfigurations_Title;
					model.Message = Resources.ScheduleConfigurations_Add;
					model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Add);
					ScheduleConfigurationDto addedScheduleDto =
						await this.scheduleConfigurationsFacade.AddScheduleConfigurationAsync(
							serverId,
							DtoModelConverter.ConvertToDto(schedule),
							ct);
					// Raised only after the server confirms the add; if the facade throws,
					// listeners are not notified.
					this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
					return DtoModelConverter.ConvertToModel(addedScheduleDto);
				},
				UserInteractionTelemetryResources.AddingSchedule);
		}

		/// <summary>
		/// Add a schedule.
		/// </summary>
		/// <param name="owner">The owner for the dialog.</param>
		/// <param name="serverId">The ID of the server to add the schedule for.</param>
		/// <param name="schedule">The schedule to add.</param>
		/// <returns>A task that represents the add operation.</returns>
		public Task<ScheduleConfigurationModel> AddAsync(
			Window owner,
			ServerId serverId,
			ScheduleConfigurationModel schedule)
		{
			Parameter.RequiresNotNull(owner);
			return this.progressService.ShowProgressWithTelemetryAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = Resources.ScheduleConfigurations_Title;
					model.Message = Resources.ScheduleConfigurations_Add;
					model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Add);
					ScheduleConfigurationDto addedScheduleDto =
						await this.scheduleConfigurationsFacade.AddScheduleConfigurationAsync(
							serverId,
							DtoModelConverter.ConvertToDto(schedule),
							ct);
					// Raised before the returned schedule is converted, so listeners may reload
					// while this call is still finishing.
					this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
					return DtoModelConverter.ConvertToModel(addedScheduleDto);
				},
				UserInteractionTelemetryResources.AddingSchedule);
		}

		/// <summary>
		/// Update a schedule.
		/// </summary>
		/// <param name="owner">The owner for the dialog.</param>
		/// <param name="serverId">The ID of the server to update the schedule on.</param>
		/// <param name="schedule">The schedule to update.</param>
		/// <returns>The update schedule as returned by the server.</returns>
		public Task<IList<ScheduleConfigurationModel>> UpdateAsync(IViewModelBase owner, ServerId serverId, ScheduleConfigurationDto schedule)
		{
			// The view-model overload mirrors the Window overload below; a change to one should be
			// made in the other.
			Parameter.RequiresNotNull(owner);
			return this.progressService.ShowProgressWithTelemetryAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = Resources.ScheduleConfigurations_Title;
					model.Message = Resources.ScheduleConfigurations_Update;
					model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Update);
					IList<ScheduleConfigurationDto> addedSchedulesDto =
						await this.scheduleConfigurationsFacade.UpdateScheduleConfigurationAsync(
							serverId, schedule, ct);
					// The server returns a list, not a single schedule, and that whole list is
					// converted and returned.
					this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
					return DtoModelConverter.ConvertToScheduleConfigurationModelList(addedSchedulesDto);
				},
				UserInteractionTelemetryResources.UpdatingScheduleConfiguration);
		}

		/// <summary>
		/// Update a schedule.
		/// </summary>
		/// <param name="owner">The owner for the dialog.</param>
		/// <param name="serverId">The ID of the server to update the schedule on.</param>
		/// <param name="schedule">The schedule to update.</param>
		/// <returns>The update schedule as returned by the server.</returns>
		public Task<IList<ScheduleConfigurationModel>> UpdateAsync(
			Window owner,
			ServerId serverId,
			ScheduleConfigurationDto schedule)
		{
			Parameter.RequiresNotNull(owner);
			return this.progressService.ShowProgressWithTelemetryAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = Resources.ScheduleConfigurations_Title;
					model.Message = Resources.ScheduleConfigurations_Update;
					model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Update);
					IList<ScheduleConfigurationDto> addedSchedulesDto =
						await this.scheduleConfigurationsFacade.UpdateScheduleConfigurationAsync(
							serverId, schedule, ct);
					this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
					return DtoModelConverter.ConvertToScheduleConfigurationModelList(addedSchedulesDto);
				},
				UserInteractionTelemetryResources.UpdatingScheduleConfiguration);
		}

		/// <summary>
		/// Removes one or more schedules.
		/// </summary>
		/// <param name="owner">The owner for the dialog.</param>
		/// <param name="serverId">The id of the server to remove the schedules on.</param>
		/// <param name="schedules">The schedules to remove.</param>
		/// <returns>A task that represents the remove operation.</returns>
		public Task<IList<ScheduleConfigurationModel>> RemoveAsync(IViewModelBase owner, ServerId serverId, IList<ScheduleConfigurationDto> schedules)
		{
			// Only a view-model owner is accepted here; the schedules are passed as DTOs,
			// unconverted, to the facade.
			Parameter.RequiresNotNull(owner);
			return this.progressService.ShowProgressWithTelemetryAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = Resources.ScheduleConfigurations_Title;
					model.Message = Resources.ScheduleConfigurations_Remove;
					model.AddErrorMessage<Exception>(Resources.ScheduleConfigurations_Failed_Remove);
					IList<ScheduleConfigurationDto> removedSchedule =
						await this.scheduleConfigurationsFacade.RemoveScheduleConfigurationsAsync(
							serverId, schedules, ct);
					
					// Raised even when the returned list is empty, since the call completed
					// without an exception.
					this.ScheduleChanged?.Invoke(this, EventArgs.Empty);
					
					return DtoModelConverter.ConvertToScheduleConfigurationModelList(removedSchedule);
				},
				UserInteractionTelemetryResources.RemovingScheduleConfiguration);
		}
		
		/// <summary>
		/// Gets the always schedule.
		/// </summary>
		/// <param name="owner">The owning window for the progress dialog.</param>
		/// <param name="serverId">The ID of the server to retrieve the schedule for.</param>
		/// <returns>Returns the always schedule.</returns>
		public async Task<ScheduleConfigurationModel> GetAlwaysScheduleAsync(
			Window owner, ServerId serverId)
		{
			Parameter.RequiresNotNull(owner);
			
			// This shows its own progress dialog, so calling it from another progress operation
			// stacks two dialogs.
			IList<ScheduleConfigurationModel> models =
				await this.GetSchedulesAsync(owner, serverId);

			// Always should always be there.
			if (models == null)
			{
				return null;
			}

			ScheduleConfigurationModel model =
				models.FirstOrDefault(schedule => schedule.ScheduleType == ScheduleTypeDto.Always);
			if (model != null)
			{
				// The server-side name is replaced by the localized text, so the returned model's
				// name differs from what the server stores and should not be sent back as-is.
				model.Name = Resources.ScheduleConfigurations_AlwaysScheduleText;
			}

			return model;
		}

		/// <summary>
		/// Gets a schedule by ID.
		/// </summary>
		/// <param name="owner">The owning window for the progress dialog.</param>
		/// <param name="serverId">The ID of the server to retrieve the schedule for.</param>
		/// <param name="id">The ID of the schedule to retrieve.</param>
		/// <returns>Returns the schedule with the specified ID.</returns>
		public async Task<ScheduleConfigurationModel> FindByIdAsync(
			Window owner,
			ServerId serverId,
			int? id)
		{
			// A null id returns at once without contacting the server or showing a dialog.
			if (id == null)
			{
				return null;
			}

			ScheduleConfigurationModel schedule = null;
			IList<ScheduleConfigurationModel> models =
				await this.GetSchedulesAsync(owner, serverId);
			if (models != null)
			{
				// Comparison of a nullable id with the model's Id; if no schedule has that id,
				// null is returned.
				schedule = models.FirstOrDefault(item => (item.Id == id));
			}
			
			return schedule;
		}

		/// <summary>
		/// Retrieve all schedules.
		/// </summary>
		/// <param name="serverInformations">The server informations to retrieve schedules for.</param>
		/// <returns>A task that represents the get operation.</returns>
		private async Task<IEnumerable<ScheduleConfigurationModel>> GetSchedulesAsync(IEnumerable<ServerInformation> serverInformations)
		{
			// The lookup below searches the whole sequence again for each server, so a server
			// listed twice yields its schedules twice, and an id with no matching entry leaves the
			// server name null.
			var serverIds = serverInformations.Select(s => s.ServerId);
			List<ScheduleConfigurationModel> schedules = new List<ScheduleConfigurationModel>();
			foreach (var serverId in serverIds)
			{
				try
				{
					// Each server is queried one after another with no cancellation, so the total
					// time is the sum of every server's reply time.
					var schedulesDto = await this.scheduleConfigurationsFacade.GetAllScheduleConfigurationsAsync(serverId, CancellationToken.None);
					var serverName = serverInformations.FirstOrDefault(s => s.ServerId == serverId)?.Name;
					schedules.AddRange(DtoModelConverter.ConvertToScheduleConfigurationModelList(schedulesDto, serverName));
				}
				catch (Exception e) when(e.IsNotFatal())
				{
					Log.Warn(e);
				}
			}
			return schedules;
		}
	}
}
