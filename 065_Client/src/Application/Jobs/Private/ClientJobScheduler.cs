/*
 * Keeps a client-side copy of the jobs that servers report, and runs the client tasks those jobs
 * request. Start subscribes to messenger events and server-list events, and Stop removes the same
 * subscriptions. Jobs is filled by job added, progress and ended events. It is also brought back
 * in line with the job facade whenever a server is added or reconnects. Adding a client task to
 * Tasks hooks its events, and removing it unhooks, cancels and disposes it. Each outcome of a task
 * is reported back per server through SignalClientTaskResultAsync.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Common.ServerManagement;
using Telvonex.Core.DependencyInjection;
using System.Windows.Input;
using WindowsClientApi.Common.LongRunning;

// ReSharper disable PossibleInvalidOperationException

namespace Client.Application.Jobs.Private
{
    using JobProgressEventArgs = WindowsClientApi.Common.Jobs.JobProgressEventArgs;
	[SingleInstance]
	internal class ClientJobScheduler : IClientJobScheduler
	{
		private readonly IJobService jobService;
		private readonly IJobFacade jobFacade;
		private readonly IDispatcherService dispatcherService;
		private readonly IServerInformationService serverInformationService;
		private readonly IEventMessenger eventMessenger;
		/// <summary>
		/// Makes the check and set of HasBeenStarted in ExecuteClientTaskAsync a single step, so
		/// two callers that both see all server results start the task only once.
		/// </summary>
		private readonly object syncLock = new object();

		public ClientJobScheduler(
			IJobService jobService,
			IJobFacade jobFacade,
			IDispatcherService dispatcherService,
			IServerInformationService serverInformationService,
			IEventMessenger eventMessenger)
		{
			this.jobService = jobService;
			this.jobFacade = jobFacade;
			this.dispatcherService = dispatcherService;
			this.serverInformationService = serverInformationService;
			this.eventMessenger = eventMessenger;

			// Both collections are changed from messenger handlers, server events and Task.Run
			// work, so they are concurrent collections.
			Jobs = new ConcurrentObservableCollection<ServerJob>();
			Tasks = new ConcurrentObservableCollection<IClientTask>();
		}

		public IConcurrentObservableCollection<ServerJob> Jobs { get; }
		public IConcurrentObservableCollection<IClientTask> Tasks { get; }

		public void Start()
		{
			eventMessenger.Subscribe<JobAddedEventArgs>(OnJobAdded);
			eventMessenger.Subscribe<JobProgressEventArgs>(OnJobChanged);
			eventMessenger.Subscribe<JobEndedEventArgs>(OnJobEnded);
			eventMessenger.Subscribe<StartClientTaskEventArgs>(OnStartClientTask);
			eventMessenger.Subscribe<CancelClientTaskEventArgs>(OnCancelClientTask);
			serverInformationService.ServerAdded += OnServerAdded;
			serverInformationService.ServerRemoved += OnServerRemoved;
			serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
			// This hook only affects tasks added afterwards, so client tasks should be registered
			// after Start or their events are never wired.
			Tasks.CollectionChanged += TasksOnCollectionChanged;
		}

		public void Stop()
		{
			eventMessenger.Unsubscribe<JobAddedEventArgs>(OnJobAdded);
			eventMessenger.Unsubscribe<JobProgressEventArgs>(OnJobChanged);
			eventMessenger.Unsubscribe<JobEndedEventArgs>(OnJobEnded);
			eventMessenger.Unsubscribe<StartClientTaskEventArgs>(OnStartClientTask);
			eventMessenger.Unsubscribe<CancelClientTaskEventArgs>(OnCancelClientTask);
			serverInformationService.ServerAdded -= OnServerAdded;
			serverInformationService.ServerRemoved -= OnServerRemoved;
			serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
			Tasks.CollectionChanged -= TasksOnCollectionChanged;
		}

		/// <summary>
		/// Each add raises CollectionChanged, and TasksOnCollectionChanged then wires the task's
		/// progress, message, result and exception events.
		/// </summary>
		public void RegisterClientTask(params IClientTask[] clientTasks)
		{
			foreach (var clientTask in clientTasks)
			{
				Tasks.Add(clientTask);
			}
		}

		/// <summary>
		/// Removal goes through the collection, so TasksOnCollectionChanged also cancels and
		/// disposes each removed task.
		/// </summary>
		public void UnRegisterClientTask(params IClientTask[] clientTasks)
		{
			foreach (var clientTask in clientTasks)
			{
				Tasks.Remove(clientTask);
			}
		}

		/// <summary>
		/// Merges the server's current job list into Jobs. Known jobs are updated, new ones are
		/// added, and local jobs the server no longer reports are handled as gone. Non-fatal errors
		/// are only logged.
		/// </summary>
		private async Task ReloadJobsAsync(ServerId serverId)
		{
			try
			{
				var jobs = await jobFacade.GetAllJobsAsync(serverId, CancellationToken.None);
				if (!serverInformationService.Contains(serverId))
					// skip if server has been removed in meanwhile
					return;

				// Working copy of this server's local jobs. Each match below is taken out, so what
				// remains are dropped jobs. For example, local {A,B,C} and server {A,D}: A is
				// updated, D is added, and B and C remain.
				var serverjobs = this.Jobs.Where(j => j.ServerId == serverId).ToList();
				foreach (var job in jobs)
				{
					var foundJob = serverjobs.FirstOrDefault(j => j.JobId == job.JobId);
					if (foundJob != null)
					{
						serverjobs.Remove(foundJob);
						foundJob.Update(job);
					}
					else
					{
						this.Jobs.Add(ConvertToServerJob(job));
					}
				}

				// the jobs not found in ClientApi anymore will be updated
				// if any remote client task is in group, it will be removed from that client task
				foreach (var job in serverjobs)
				{
					// Each client task tied to a dropped job loses this server, and a task left
					// with no servers is removed.
					foreach (var id in job.TaskIds)
					{
						var clientTask = Tasks.FirstOrDefault(t => t.TaskId == id);
						RemoveServerFromClientTask(clientTask, serverId);
					}

					// Leftover jobs stay in Jobs; unfinished ones are only marked as finished
					// during a disconnect.
					if (!job.IsFinished())
						job.SetFinishedDuringDisconnect();
				}
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(ex);
			}
		}

		/// <summary>
		/// A reload can return jobs that are already running, so progress, status and start time
		/// are copied too; the server name is null for an unknown server.
		/// </summary>
		private ServerJob ConvertToServerJob(JobDto dto)
		{
			return new ServerJob(dto.JobId, dto.Name, dto.Details, dto.AddedTime, dto.Owner,
				dto.ClientTaskIds, serverInformationService.TryGetServerInformation(dto.ServerId)?.Name, dto.ServerId)
			{
				Message = dto.Message,
				Progress = dto.Progress,
				Status = dto.Status,
				StartTime = dto.StartTime
			};
		}

		/// <summary>
		/// A newly added job carries only its descriptive fields; progress and status arrive later
		/// through Update.
		/// </summary>
		private ServerJob ConvertToServerJob(JobAddedEventArgs e)
		{
			return new ServerJob(e.JobId, e.Name, e.Details, e.AddedTime, e.Owner,
				e.ClientTaskIds, serverInformationService.TryGetServerInformation(e.ServerId)?.Name, e.ServerId);
		}

		/// <summary>
		/// Detaches one server from a task. With no servers left, the task is removed, which
		/// cancels and disposes it. Otherwise, if it has not started and the remaining servers have
		/// all supplied their part, it is run now. A null task is ignored, since lookups by id may
		/// find nothing.
		/// </summary>
		private void RemoveServerFromClientTask(IClientTask task, ServerId serverId)
		{
			if (task == null)
				return;

			Log.Info("Removing server {0} from Client task {1}", serverId, task.GetType());
			task.RemoveServer(serverId);
			if (!task.ServerIds.Any())
			{
				Log.Info("Client task {0} removed since it is not connected to any server job", task.GetType());
				this.Tasks.Remove(task);
			}
			else
			{
				if (!task.HasBeenStarted && task.HasAllServerResults())
				{
					Task.Run(() => ExecuteClientTaskAsync(task)).CrashOnFaulted();
				}
			}
		}

		/// <summary>
		/// Runs a task at most once. It sends each server its own slice of the results, or sends
		/// the exception to every server, and it always removes the task at the end.
		/// </summary>
		private async Task ExecuteClientTaskAsync(IClientTask task)
		{
			lock (syncLock)
			{
				// A second caller that arrives after the flag is set returns here without running
				// the task.
				if (task.HasBeenStarted)
					return;

				task.HasBeenStarted = true;
			}

			try
			{
				Log.Info("Client task {0} ({1}) started", task.GetType(), task.TaskId);
				var results = await task.ExecuteAsync();
				// Results are filtered per server so each server receives only its own part.
				foreach (var serverId in task.ServerIds)
				{
					var result = results.FilterOnServerId(serverId);
					OnClientTaskResultChanged(task, new ClientTaskEventArgs<ClientTaskResultDto>(serverId, result));
				}
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn("Client task {0} ({1}) failed: {2}", task.GetType(), task.TaskId, ex);
				foreach (var serverId in task.ServerIds)
				{
					// Cancellation also arrives here as OperationCanceledException, which
					// OnClientTaskExceptionChanged reports as a cancel rather than a failure.
					OnClientTaskExceptionChanged(task, new ClientTaskEventArgs<Exception>(serverId, ex));
				}
			}
			finally
			{
				Log.Info("Client task {0} ({1}) stopped", task.GetType(), task.TaskId);
				// Runs on success and on failure. Through TasksOnCollectionChanged it unhooks,
				// cancels and disposes the task, which may already be gone if its last server was
				// detached.
				this.Tasks.Remove(task);
			}
		}

		/// <summary>
		/// Non-fatal send errors are logged and not rethrown, so callers can fire and forget.
		/// </summary>
		private async Task SignalClientTaskResultAsync(ClientJobResultDto dto)
		{
			try
			{
				await jobFacade.SignalClientTaskResultAsync(dto, CancellationToken.None);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(ex);
			}
		}

		private void OnServerAdded(object sender, ServersChangedEventArgs e)
		{
			foreach (var serverId in e.ServerIds)
			{
				// Each reload is started without being awaited, so several servers reload side by
				// side.
				ReloadJobsAsync(serverId).CrashOnFaulted();
			}
		}

		private void OnServerRemoved(object sender, ServersChangedEventArgs e)
		{
			foreach (var serverId in e.ServerIds)
			{
				// Unlike a reload, a removed server's jobs are dropped from Jobs outright instead
				// of being marked finished.
				var serverjobs = this.Jobs.Where(j => j.ServerId == serverId).ToList();
				foreach (var job in serverjobs)
				{
					this.Jobs.Remove(job);
				}

				// the jobs not found in ClientApi anymore will be updated
				// if any remote client task is in group, it will be removed and cancelled from that client task
				foreach (var task in Tasks.ToList())
				{
					// Tasks is iterated as a snapshot because this call can remove the task from
					// it.
					RemoveServerFromClientTask(task, serverId);
				}
			}
		}

		private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			// Reloads only on a change into Connected from another state. A repeated Connected, or
			// any move to a different state, is ignored.
			if (e.NewConnectionState != ServerConnectionState.Connected ||
				e.PreviousConnectionState == ServerConnectionState.Connected)
				return;

			Task.Run(() => ReloadJobsAsync(e.ServerId)).CrashOnFaulted();
		}

		private void OnJobAdded(JobAddedEventArgs e)
		{
			var job = ConvertToServerJob(e);
			this.Jobs.Add(job);

			this.jobService.ShowNotification(job, null);
			// Asks WPF to re-evaluate command CanExecute, posted to the UI thread because this
			// handler may run elsewhere.
			this.dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
		}

		private void OnJobChanged(JobProgressEventArgs e)
		{
			// Progress for a job id not present in Jobs is dropped.
			var job = this.Jobs.FirstOrDefault(j => j.JobId == e.JobId);
			if (job == null)
				return;

			job.Update(e);
			this.dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
		}

		private void OnJobEnded(JobEndedEventArgs e)
		{
			// The job is looked up by job id alone, not by server id.
			var job = this.Jobs.FirstOrDefault(j => j.JobId == e.JobResult.JobId);
			if (job == null)
				return;

			// Each client task the job used is detached from the ending server before the job's
			// own state is updated.
			foreach (var id in job.TaskIds)
			{
				var clientTask = Tasks.FirstOrDefault(t => t.TaskId == id);
				RemoveServerFromClientTask(clientTask, e.ServerId);
			}

			job.Update(e);
			this.jobService.ShowNotification(job, null);
			this.dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
		}

		private void TasksOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// only support AddRemove for now
			Telvonex.Core.Contracts.Parameter.Requires(e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove);

			if (e.OldItems != null)
			{
				foreach (IClientTask clientTask in e.OldItems)
				{
					clientTask.ProgressChanged -= OnClientTaskProgressChanged;
					clientTask.MessageChanged -= OnClientTaskMessageChanged;
					clientTask.ResultChanged -= OnClientTaskResultChanged;
					clientTask.ExceptionChanged -= OnClientTaskExceptionChanged;
					// A removed task is cancelled and disposed here, so nothing may use it after
					// removal.
					clientTask.Cancel();
					clientTask.Dispose();
				}
			}

			if (e.NewItems != null)
			{
				foreach (IClientTask clientTask in e.NewItems)
				{
					clientTask.ProgressChanged += OnClientTaskProgressChanged;
					clientTask.MessageChanged += OnClientTaskMessageChanged;
					clientTask.ResultChanged += OnClientTaskResultChanged;
					clientTask.ExceptionChanged += OnClientTaskExceptionChanged;
				}
			}
		}

		private void OnStartClientTask(StartClientTaskEventArgs e)
		{
			// Stores one server's parameter for the task, and runs the task once every server has
			// supplied its part.
			var task = Tasks.FirstOrDefault(t => t.TaskId == e.TaskId);
			if (task == null)
			{
				// if task not found (for whatever reason), the error is returned back 
				Log.Warn("Client task {0} not found, sending error as result back", e.TaskId);
				// An unknown task id is answered with an error result marked complete, so the
				// requesting server is not left waiting.
				SignalClientTaskResultAsync(new ClientJobResultDto(e.ServerId, e.TaskId)
				{
					ExceptionType = typeof(ArgumentNullException).ToString(),
					ExceptionMessage = $"Task {e.TaskId} not found",
					IsComplete = true
				}).CrashOnFaulted();
				return;
			}

			task.AddParameter(e.ServerId, e.Parameter);
			if (task.HasAllServerResults())
			{
				Task.Run(() => ExecuteClientTaskAsync(task)).CrashOnFaulted();
			}
		}

		private void OnCancelClientTask(CancelClientTaskEventArgs e)
		{
			var task = Tasks.FirstOrDefault(t => t.TaskId == e.TaskId);
			if (task == null)
			{
				// if task not found (for whatever reason), the cancel is returned back 
				Log.Warn("Client task {0} not found, sending cancel as result back", e.TaskId);
				SignalClientTaskResultAsync(new ClientJobResultDto(e.ServerId, e.TaskId)
				{
					IsCancelled = true,
					IsComplete = true
				}).CrashOnFaulted();
				return;
			}

			// If the task refuses the cancel or has not started yet, this server is detached and
			// told the cancel is complete; a started task that accepts the cancel gets no reply
			// here.
			if (!task.TryCancel(e.ServerId) || !task.HasBeenStarted)
			{
				RemoveServerFromClientTask(task, e.ServerId);
				SignalClientTaskResultAsync(new ClientJobResultDto(e.ServerId, e.TaskId)
				{
					IsCancelled = true,
					IsComplete = true
				}).CrashOnFaulted();
			}
		}

		private void OnClientTaskProgressChanged(object sender, ClientTaskEventArgs<double> e)
		{
			var task = (IClientTask)sender;
			// Progress and message updates are sent as partial results and are not marked
			// complete.
			var dto = new ClientJobResultDto(e.ServerId, task.TaskId) { Progress = e.Data };
			Log.Trace("Client task {0} ({1}) progress {2}", task.GetType(), task.TaskId, e.Data);
			SignalClientTaskResultAsync(dto).CrashOnFaulted();
		}

		private void OnClientTaskMessageChanged(object sender, ClientTaskEventArgs<string> e)
		{
			var task = (IClientTask)sender;
			var dto = new ClientJobResultDto(e.ServerId, task.TaskId) { Message = e.Data };
			Log.Trace("Client task {0} ({1}) message {2}", task.GetType(), task.TaskId, e.Data);
			SignalClientTaskResultAsync(dto).CrashOnFaulted();
		}

		private void OnClientTaskResultChanged(object sender, ClientTaskEventArgs<ClientTaskResultDto> e)
		{
			var task = (IClientTask)sender;
			Log.Info("Client task {0} ({1}) finished for server {2}", task.GetType(), task.TaskId, e.ServerId);

			// The server is detached before replying, so the task is removed once its last server
			// has been answered.
			RemoveServerFromClientTask(task, e.ServerId);
			var dto = new ClientJobResultDto(e.ServerId, task.TaskId)
			{
				Result = e.Data,
				IsComplete = true
			};

			SignalClientTaskResultAsync(dto).CrashOnFaulted();
		}

		private void OnClientTaskExceptionChanged(object sender, ClientTaskEventArgs<Exception> e)
		{
			var task = (IClientTask)sender;

			RemoveServerFromClientTask(task, e.ServerId);
			ClientJobResultDto dto;

			// OperationCanceledException and its subclasses are reported as a cancel. Other
			// exceptions send their assembly-qualified type name and message.
			if (e.Data is OperationCanceledException)
			{
				Log.Info("Client task {0} ({1}) cancelled for server {2}", task.GetType(), task.TaskId, e.ServerId);
				dto = new ClientJobResultDto(e.ServerId, task.TaskId)
				{
					IsCancelled = true,
					IsComplete = true
				};
			}
			else
			{
				Log.Warn("Client task {0} {1} aborted for server {2}: {3}", task.GetType(), task.TaskId, e.ServerId, e.Data);
				dto = new ClientJobResultDto(e.ServerId, task.TaskId)
				{
					ExceptionType = e.Data.GetType().AssemblyQualifiedName,
					ExceptionMessage = e.Data.Message,
					IsComplete = true
				};
			}
			
			SignalClientTaskResultAsync(dto).CrashOnFaulted();
		}
	}
}
