/*
 * Keeps a list of task view models in step with the server jobs held by serverJobCache, raises
 * taskbar notifications when jobs start or finish, and offers show, clear and cancel commands over
 * the current selection. OnLoaded subscribes to JobsChanged and rebuilds Tasks from a snapshot,
 * and OnUnloaded unsubscribes; each change event is queued onto the UI thread and applied through
 * UpdateTask. Clear and cancel act only through the cache. Tasks itself changes only in OnLoaded
 * and when JobsChanged reports an insert, update or delete. Showing a task sends it to a progress
 * dialog, a result dialog or message box, or a server command, depending on its type and state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using CA.Core.Text;
using Client.Application.InstallationVerifier;
using Client.Application.Notifications;
using Client.Application.Settings;
using Client.Application.Tasks.Private;
using Client.Application.Tasks.Private.Converters;
using Client.Application.Tasks.Private.TaskList;
using Client.Application.Tasks.Private.TaskResults;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Client.Views.Navigation.Playback.Settings;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks
{
	[SingleInstance]
	public class TaskListControlViewModel : ViewModelBase, ITaskListControlViewModel, IHelpSource
	{
		#region Private fields

		/// <summary>
		/// Cap on successful tasks kept in Tasks; with 105 of them, Truncate clears the 5 with the
		/// oldest StartedTime.
		/// </summary>
		private const int MaxFinishedSize = 100;
		private readonly IRecordingUserSettings recordingUserSettings;
		private readonly IGeneralUserSettings generalUserSettings;
		private readonly IServerJobCache serverJobCache;
		private readonly IServerInformationService serverInformationService;
		private readonly INotificationService notificationService;
		private readonly IDispatcherService dispatcherService;
		private readonly IViewService viewService;
		private readonly ICacheService cacheService;
		private readonly ITaskResultListControlViewModelProvider listControlViewModelProvider;
		/// <summary>
		/// Builds the command that ShowTaskInformation runs, instead of any dialog, for
		/// SecMemConsole jobs, given this view model and the job's server.
		/// </summary>
		private readonly Func<IViewModelBase, ServerId, IShowInstallationVerifierDialogCommand> brividorProvider;
		private readonly Func<TaskResultDialogParameters, TaskResultDialogViewModel> taskResultViewModelProvider;
		/// <summary>
		/// Holds the handlers added through RequerySuggested, because
		/// CommandManager.RequerySuggested keeps only weak references and the delegates would
		/// otherwise be collected.
		/// </summary>
		private EventHandler requerySuggestedRef;
		/// <summary>
		/// Set while the modal progress dialog is open, so a second request, such as a notification
		/// click, does not open another one.
		/// </summary>
		private bool isShowingTaskProgressDialog;

		#endregion

		#region Public properties

		/// <summary>
		/// Holds one view model per job Id; filled in OnLoaded and kept current by UpdateTask.
		/// </summary>
		public IConcurrentObservableCollection<TaskViewModel> Tasks { get; } = new ConcurrentObservableCollection<TaskViewModel>();

		/// <summary>
		/// Filled by the view; every command casts its items to TaskViewModel, so nothing else may
		/// be put here.
		/// </summary>
		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

		#endregion

		#region Constructors

		public TaskListControlViewModel(IRecordingUserSettings recordingUserSettings, IGeneralUserSettings generalUserSettings, IServerJobCache serverJobCache,
										IServerInformationService serverInformationService, INotificationService notificationService,
										IDispatcherService dispatcherService, IViewService viewService, ICacheService cacheService,
										ITaskResultListControlViewModelProvider listControlViewModelProvider,
										Func<TaskResultDialogParameters, TaskResultDialogViewModel> taskResultViewModelProvider,
										Func<IViewModelBase, ServerId, IShowInstallationVerifierDialogCommand> brividorProvider)
		{
			// Only these four dependencies are checked; the others fail only when first used.
			Parameter.RequiresNotNull(serverJobCache);
			Parameter.RequiresNotNull(notificationService);
			Parameter.RequiresNotNull(dispatcherService);
			Parameter.RequiresNotNull(viewService);

			this.recordingUserSettings = recordingUserSettings;
			this.generalUserSettings = generalUserSettings;
			this.serverJobCache = serverJobCache;
			this.serverInformationService = serverInformationService;
			this.notificationService = notificationService;
			this.dispatcherService = dispatcherService;
			this.viewService = viewService;
			this.cacheService = cacheService;
			this.listControlViewModelProvider = listControlViewModelProvider;
			this.taskResultViewModelProvider = taskResultViewModelProvider;
			this.brividorProvider = brividorProvider;

			// The CanExecute methods read SelectedItems and are re-evaluated when CommandManager
			// requeries, which HandleJobsChanged forces after each batch.
			ShowCommand = new RelayCommand(ShowTaskInformation, CanShowTaskInformation);
			ClearCommand = new RelayCommand(ClearTasks, CanClearTasks);
			CancelCommand = new RelayCommandAsync(CancelTasksAsync, CanCancelTasks);
		}

		#endregion

		#region Protected operations

		public event EventHandler<EventArgs> OpenTaskTab;

		protected virtual void OnOpenTaskTab(EventArgs e)
		{
			RaiseEvent(OpenTaskTab, e);
		}

		private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
		{
			if (eventHandler != null)
			{
				eventHandler.Invoke(this, eventArgs);
			}
		}
		#endregion

		/// <summary>
		/// Subscribes handlers to the WPF requery event while keeping a strong reference to them in
		/// requerySuggestedRef.
		/// </summary>
		private event EventHandler RequerySuggested
		{
			add
			{
				requerySuggestedRef += value;
				CommandManager.RequerySuggested += value;
			}
			remove
			{
				requerySuggestedRef -= value;
				CommandManager.RequerySuggested -= value;
			}
		}

		/// <summary>
		/// Computed and not stored, so its change is raised by hand on each requery in
		/// TaskListControlViewModelRequerySuggested.
		/// </summary>
		public bool HasContextMenuOptions => ClearCommand.CanExecute(null) || CancelCommand.CanExecute(null) || ShowCommand.CanExecute(null);

		public ICommand ShowCommand { get; }

		public ICommand ClearCommand { get; }

		public ICommand CancelCommand { get; }

		public string HelpIdentifier => "AlarmsAndTasks";

		#region ViewModel Operations

		public override void OnLoaded()
		{
			base.OnLoaded();

			// Subscribing before the snapshot is taken means a change raised meanwhile is still
			// delivered; UpdateTask then finds the entry by Id instead of adding a duplicate.
			serverJobCache.JobsChanged += HandleJobsChanged;
			SelectedItems.Clear();
			// Clearing first lets OnLoaded run again after OnUnloaded and rebuild the list instead
			// of appending to it.
			Tasks.Clear();
			Tasks.AddRange(serverJobCache.GetAllJobs().Select(task => new TaskViewModel(task)));
			RequerySuggested += TaskListControlViewModelRequerySuggested;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();

			// Must pair with OnLoaded; otherwise a reload would subscribe twice and every change
			// would be applied twice.
			serverJobCache.JobsChanged -= HandleJobsChanged;
			RequerySuggested -= TaskListControlViewModelRequerySuggested;
		}

		private void HandleJobsChanged(object sender, JobsChangedEventArgs e)
		{
			// The event may arrive on any thread, so the work is queued to the UI thread, where
			// Tasks and notifications are touched.
			dispatcherService.BeginDispatchOnUIThread(() =>
			{
				foreach (ServerJobDto task in e.Jobs)
				{
					UpdateTask(task, e.Modification);

					// Checked after UpdateTask, which replaces task.Status with the converted
					// status, so notifications use that converted value.
					if (IsTaskStartPending(task, e.Modification))
					{
						string description = Resources.TaskListControl_TaskStartedDescription;
						ShowTaskNotification(task, description);
					}
					else if (IsTaskFinished(task, e.Modification))
					{
						string description = task.Status == JobStatusDto.CompleteSuccess
							? Resources.TaskListControl_TaskFinishedDescription
							: Resources.TaskListControl_TaskFinishedWithErrorDescription;

						ShowTaskNotification(task, description);
					}
				}

				// Forces CanExecute re-evaluation, which also refreshes HasContextMenuOptions
				// through the RequerySuggested handler.
				CommandManager.InvalidateRequerySuggested();
			});
		}

		#endregion

		#region Public command execution

		private void ShowTaskInformation()
		{
			// CanShowTaskInformation enforces exactly one selected item, so First does not throw
			// here.
			ServerJobDto task = SelectedItems.Cast<TaskViewModel>().First().Task;
			ShowTaskInformation(task);
		}

		private void ShowTaskInformation(ServerJobDto task)
		{
			// The tab is opened before the lookup, so a notification for a task no longer in Tasks
			// still opens the tab but shows no dialog.
			OnOpenTaskTab(EventArgs.Empty);
			TaskViewModel viewModel = Tasks.FirstOrDefault(t => t.Id == task.Id);

			if (viewModel is null)
			{
				return;
			}

			if (task.JobType == KnownJobType.SecMemConsole)
			{
				ServerId serverId = new ServerId(task.ServerId);
				ICommand command = brividorProvider(this, serverId);
				command.Execute(serverId);

				return;
			}

			// A task that is neither running nor finished gets no dialog.
			if (viewModel.IsRunning)
			{
				ShowTaskProgressDialog(viewModel.Task);
			}
			else if (viewModel.IsFinished)
			{
				ShowTaskResultDialog(viewModel.Task);
			}
		}

		private async Task CancelTasksAsync()
		{
			if (viewService.ShowMessageBox(this,
										   Resources.TaskListControl_Cancel_Warn,
										   Resources.LongRunningJob_Cancel_Title,
										   MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
			{
				// The selected running tasks are cancelled; permission is checked only in
				// CanCancelTasks, which enables the command when at least one selected task
				// qualifies.
				var tasks = SelectedItems.Cast<TaskViewModel>().Where(task => task.IsRunning);

				LogTasksOperation("ControlEvent - Cancel tasks", "Cancel task", tasks);

				// Skips the server call when no selected task is running.
				if (tasks.Any())
				{
					await serverJobCache.CancelJobsAsync(tasks.Select(task => task.Id));
				}
			}
		}

		private void ClearTasks()
		{
			// Only clearable tasks are cleared; others in the selection are ignored.
			var tasks = SelectedItems.Cast<TaskViewModel>().Where(task => task.IsClearable);
			LogTasksOperation("ControlEvent - Clear tasks", "Clear task", tasks);

			Clear(tasks);
		}



		private bool CanShowTaskInformation()
		{
			if (SelectedItems.Count() != 1)
			{
				return false;
			}

			TaskViewModel task = SelectedItems.Cast<TaskViewModel>().First();
			return task.IsShowable;
		}

		private bool CanCancelTasks()
		{
			return SelectedItems.Cast<TaskViewModel>().Any(CanCancelTask);
		}

		private bool CanCancelTask(TaskViewModel task)
		{
			// The permission cache is looked up per task's server; with no cache for that server
			// the task cannot be cancelled.
			IUserPermissionCache cache = cacheService.TryGetCache<IUserPermissionCache>((ServerId)task.Task.ServerId);

			return cache != null && task.IsRunning && cache.Permissions.CanManageSystem;
		}

		private bool CanClearTasks()
		{
			return SelectedItems.Cast<TaskViewModel>().Any(task => task.IsClearable);
		}

		private void TaskListControlViewModelRequerySuggested(object sender, EventArgs e)
		{
			OnPropertiesChanged(() => HasContextMenuOptions);
		}

		/// <summary>
		/// Truncate the oldest finished tasks.
		/// </summary>
		private void Truncate()
		{
			// Only tasks with IsSuccessful count toward the cap, sorted oldest first by
			// StartedTime; running and failed tasks are never truncated here.
			var finishedTasks = Tasks.OrderBy(task => task.Task.StartedTime).Where(task => task.IsSuccessful).ToList();

			int freeSpace = finishedTasks.Count - MaxFinishedSize;

			if (freeSpace > 0)
			{
				var tasks = finishedTasks.Take(freeSpace).ToList();

				LogTasksOperation("Truncate oldest finished tasks", "Truncate task", tasks);

				Clear(tasks);
			}
		}

		private void Clear(IEnumerable<TaskViewModel> tasks)
		{
			// Removal is left to the cache; Tasks shrinks only if the cache reports a Delete for
			// these Ids.
			serverJobCache.ClearJobs(tasks.Select(task => task.Id));
		}

		private void UpdateTask(ServerJobDto task, DatabaseModification modification)
		{
			string debugText = "UpdateTask - {0} ({1}); Type:{2}; Status:{3}; Progress:{4}; IsClientFinished:{5}; Result:{6}";
			Log.Debug(Format.Text(debugText, task.Id, modification, task.JobType, task.Status,
								  task.Progress, task.IsClientJobsFinished, task.Result == null ? "not existing" : "existing"));

			// The status is overwritten in the DTO itself, so the view model and the caller's
			// notification checks both see the converted value.
			task.Status = Converter.ToJobStatusDto(task);

			TaskViewModel viewModel = Tasks.FirstOrDefault(viewModel => viewModel.Id == task.Id);

			switch (modification)
			{
				// Insert and Update are both handled as an upsert by Id, so a repeated Insert does
				// not create a duplicate entry.
				case DatabaseModification.Insert:
				case DatabaseModification.Update:
					if (viewModel is null)
					{
						Log.Debug("UpdateTask - Adding new task");
						var newViewModel = new TaskViewModel(task);
						Tasks.Add(newViewModel);
					}
					else
					{
						Log.Debug("UpdateTask - Updating existing task");
						viewModel.Update(task);
					}


					// Truncation runs after every insert or update, but not after a delete.
					Truncate();
					break;
				case DatabaseModification.Delete:
					if (viewModel is not null)
					{
						Log.Debug("UpdateTask - Removing existing task");
						Tasks.Remove(viewModel);
					}

					break;
				default:
					// Any other modification value throws inside the queued UI-thread action.
					throw Asserter.FailException($"UpdateTask - Invalid database modification type: {modification}");
			}
		}

		private void ShowTaskProgressDialog(ServerJobDto task)
		{
			if (!isShowingTaskProgressDialog)
			{
				isShowingTaskProgressDialog = true;

				LogTaskOperation("ControlEvent - Show task progress dialog", task);

				// The cancel predicate is re-evaluated against the current Tasks on each call, so
				// cancel availability follows status and permission while the dialog is open.
				var taskViewModel = new TaskProgressDialogViewModel(task.Id, () => Tasks.Any(t => t.Id == task.Id && CanCancelTask(t)))
				{
					IsTitleShowingServerName = serverInformationService.HasMoreThanOneServer
				};

				bool? result = viewService.ShowDialog<TaskProgressDialog>(this, taskViewModel);
				// A false result requests cancellation of this job; true or null leaves it
				// running.
				if (result == false)
				{
					serverJobCache.CancelJobsAsync(new[] { task.Id });
				}

				// Reached only after the modal dialog has closed.
				isShowingTaskProgressDialog = false;
			}
			else
			{
				LogTaskOperation("ControlEvent - Task progress dialog is already showing", task);
			}
		}

		private void ShowTaskResultDialog(ServerJobDto serverJobDto)
		{
			LogTaskOperation("ControlEvent - Show task result dialog", serverJobDto);

			RootJobResultDto jobResult = (RootJobResultDto)serverJobDto.Result;
			if (serverJobDto.JobType == KnownJobType.SystemReport)
			{
				ShowSystemReportResult(jobResult);
			}
			else if (serverJobDto.JobType == KnownJobType.SeoExport)
			{
				// Any child that is not Success leads to the failure box, which offers the folder;
				// otherwise, including when there are no children, the folder opens directly.
				if (jobResult.ChildJobResults.Any(c => c.Status != SimpleChildJobResult.Success))
				{
					ShowExportFailureMessageBox(serverJobDto, jobResult.ChildJobResults);
				}
				else
				{
					ShowExportVideoFolder();
				}
			}
			else if (serverJobDto.JobType == KnownJobType.SeoIncident)
			{
				IList<ChildJobResultDto> results = jobResult.ChildJobResults;
				string title = Resources.TaskResultDialog_Title.FormatUI(JobTypeText.GetText(serverJobDto.JobType, true));
				string filename = string.Empty;
				// The filename stays empty only when there is no first child; when the lookup
				// runs, TryGetValue assigns its out argument even on a miss.
				results.FirstOrDefault()?.Parameters.TryGetValue(ChildJobResultParameterType.ExportedVideoFilename, out filename);

				// Results are grouped by their Result value, giving one message line per group.
				string incidentResult = string.Join(Environment.NewLine, results.GroupBy(r => r.Result).Select(Converter.GetExportMessage));
				string text = Resources.JobResultDetails_IncidentResultMessage.FormatUI(filename, incidentResult);

				viewService.ShowMessageBox(this, text, title, MessageBoxButton.OK, MessageBoxImage.Information);
			}
			else
			{
				string title = Resources.TaskResultDialog_Title.FormatUI(JobTypeText.GetText(serverJobDto.JobType, true));
				TaskMainResult result = Converter.GetMainResult(jobResult.ChildJobResults);
				string summary = JobResultSummary.ToText(serverJobDto.JobType, result);

				ViewModelBase resultView = listControlViewModelProvider.Provide(serverJobDto);

				// A missing result view is only logged; the dialog is still shown.
				if (resultView is null)
				{
					var errorMessage = string.Format(CultureInfo.InvariantCulture,
													 "The device list view model is null. " +
													 "Job: {0}, Result: {1}",
													 serverJobDto.JobType,
													 serverJobDto.Result);

					Log.Error(errorMessage);
				}

				var parameters = new TaskResultDialogParameters(title, result, summary, resultView);
				TaskResultDialogViewModel viewModel = taskResultViewModelProvider(parameters);
				// Checked again after wrapping, to log whether the view was lost when put into the
				// dialog view model.
				if (viewModel.TaskResultControlViewModel is null)
				{
					var errorMessage = string.Format(CultureInfo.InvariantCulture,
													 "The device list view model is null after being put into containing view model. " +
													 "Job: {0}, Result: {1}",
													 serverJobDto.JobType,
													 serverJobDto.Result);

					Log.Error(errorMessage);
				}

				viewService.ShowDialog<TaskResultDialog>(this, viewModel);
			}
		}

		private void ShowExportFailureMessageBox(ServerJobDto serverJobDto, IEnumerable<ChildJobResultDto> results)
		{
			string title = Resources.TaskResultDialog_Title.FormatUI(JobTypeText.GetText(serverJobDto.JobType, true));
			// With no messages the text is just the question; otherwise a blank line separates the
			// messages from it.
			string text = string.Join(Environment.NewLine, results.GroupBy(r => r.Result).Select(Converter.GetExportMessage));
			if (!string.IsNullOrWhiteSpace(text))
			{
				text += Environment.NewLine + Environment.NewLine;
			}
			text += Resources.TaskListControlViewModel_Export_OpenFolderQuestion;
			if (viewService.ShowMessageBox(this, text, title, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
			{
				ShowExportVideoFolder();
			}
		}

		private void ShowExportVideoFolder()
		{
			try
			{
				Process.Start(recordingUserSettings.ExportVideoPath);
			}
			catch (Exception x) when (x.IsNotFatal())
			{
				Log.Warn("Failed to show export video folder");
			}
		}

		private void ShowSystemReportResult(RootJobResultDto systemReportJobResult)
		{
			// Only the first child's status decides the text.
			string text = GetSystemReportResultText(systemReportJobResult.ChildJobResults.First().Status);

			viewService.ShowMessageBox(this, text, Resources.TaskResult_SystemReport_Title, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		private void ShowTaskNotification(ServerJobDto task, string description)
		{
			// Nothing is shown when the setting is off; a click on the notification shows the task
			// through the DTO captured here, looked up by Id in Tasks.
			if (generalUserSettings.IsTasksTaskbarNotificationEnabled)
			{
				string title = JobTypeText.GetText(task.JobType, false);

				notificationService.ShowNotification(new Notification(title, description), () =>
				{
					ShowTaskInformation(task);
				});
			}
		}

		private static string GetSystemReportResultText(SimpleChildJobResult status)
		{
			switch (status)
			{
				case SimpleChildJobResult.Success:
					return Resources.TaskResult_SystemReport_Success;
				case SimpleChildJobResult.Failed:
					return Resources.TaskResult_SystemReport_Failed;
				case SimpleChildJobResult.Canceled:
					return Resources.TaskResult_SystemReport_Canceled;
				default:
					// Any status other than these three throws.
					throw Asserter.FailException($"Unknown status: {status}");
			}
		}

		private static bool IsTaskStartPending(ServerJobDto task, DatabaseModification modification)
		{
			// A Delete never notifies, even if the removed job was pending.
			return modification != DatabaseModification.Delete && task.Status == JobStatusDto.Pending;
		}

		private static bool IsTaskFinished(ServerJobDto task, DatabaseModification modification)
		{
			// Success and failure both count as finished; only the chosen text differs.
			return modification != DatabaseModification.Delete &&
				   (task.Status == JobStatusDto.CompleteSuccess || task.Status == JobStatusDto.CompleteFail);
		}
		#endregion

		#region Logging

		private static void LogTaskOperation(string operationDescription, ServerJobDto task)
		{
			Log.Info("{0}: ID='{1}' Type='{2}'.", operationDescription, task.Id, task.JobType);
		}

		private static void LogTasksOperation(string operationDescription, string taskOperationDescription, IEnumerable<TaskViewModel> tasks)
		{
			// Count() enumerates tasks once and the loop does again, so a lazy filtered query is
			// evaluated twice.
			Log.Info("{0}. Operating on {1} tasks:", operationDescription, tasks.Count());

			foreach (var task in tasks)
			{
				Log.Info("{0}: ID='{1}' Type='{2}'.", taskOperationDescription, task.Id, task.JobType);
			}
		}

		#endregion
	}
}
