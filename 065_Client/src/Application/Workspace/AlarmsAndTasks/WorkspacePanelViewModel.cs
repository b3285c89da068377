/*
 * View model for the workspace's bottom panel, which holds the alarm log toolbar and the task
 * list. Tab selection and expansion are stored in WorkspacePanelParameters, and every change to
 * them triggers a refresh of all bound properties. The panel is disabled and collapsed while the
 * log workspace view model is the selected workspace. Selection changes and changes to log access
 * rights are subscribed in the constructor and cause the bindings to be re-read.
 */
using System.Windows;
using Client.Application.Alarms;
using Client.Application.Tasks;
using Client.Common.Cache;
using Client.Logs.WorkspaceLog;
using Telvonex.UI.Mvvm;

namespace Client.Application.Workspace.AlarmsAndTasks
{
	public class WorkspacePanelViewModel : ViewModelBase, IWorkspacePanelViewModel, Client.Application.AlarmsAndTasks.IWorkspacePanelViewModel
	{
	    /// <summary>
	    /// Tab position of the task list inside the panel, used when the task list asks to be
	    /// shown.
	    /// </summary>
	    private const int TaskTabIndex = 1;
	    
        private readonly WorkspacePanelParameters parameters;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly ILogControlViewModel logControlViewModel;
        private readonly IAlarmLogControlToolBarViewModel alarmLogControlToolBarViewModel;
        private readonly ITaskListControlViewModel taskListControlViewModel;
        private readonly IAlarmLogService alarmLogService;
        private readonly ICacheService cacheService;

		public WorkspacePanelViewModel(WorkspacePanelParameters parameters, ISelectedWorkspaceService selectedWorkspaceService, ILogControlViewModel logControlViewModel, IAlarmLogControlToolBarViewModel alarmLogControlToolBarViewModel, ITaskListControlViewModel taskListControlViewModel, IAlarmLogService alarmLogService, ICacheService cacheService)
        {
            this.parameters = parameters;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.alarmLogControlToolBarViewModel = alarmLogControlToolBarViewModel;
            this.logControlViewModel = logControlViewModel;
            this.taskListControlViewModel = taskListControlViewModel;
            this.alarmLogService = alarmLogService;
            this.cacheService = cacheService;

            // Lets the task list bring its own tab to the front, for example when a task needs
            // attention, by setting the index to 1.
            taskListControlViewModel.OpenTaskTab += (sender, e) => SelectedTabItem = TaskTabIndex;

            selectedWorkspaceService.SelectedWorkspaceChanged += OnSelectedWorkspaceChanged;
            // CanAccessAlarms is computed on every read, so it only updates in the view when this
            // event forces a refresh.
            alarmLogService.CanAccessLogsOnAnyServerChanged += OnCanAccessLogsOnAnyServerChanged;

            // Initial state. When the log workspace is already selected at construction time, the
            // panel starts disabled.
            IsEnabled = !selectedWorkspaceService.IsSelected(logControlViewModel);
        }

        public IAlarmLogControlToolBarViewModel AlarmLogControlToolBarViewModel => alarmLogControlToolBarViewModel;
        public ITaskListControlViewModel TaskListControlViewModel => taskListControlViewModel;

        public bool IsExpanded
        {
            get => parameters.IsExpanded;
            set
            {
                parameters.IsExpanded = value;
                // The change may affect other bindings, so all properties are raised instead of
                // only this one.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsEnabled
        {
            get => Property(() => IsEnabled);
            set => Property(() => IsEnabled, value);
        }

	    public int SelectedTabItem
        {
            get => parameters.SelectedTabItem;
            set
            {
                parameters.SelectedTabItem = value;
                // SelectedTabItem is stored in the settings rather than on this object, so a
                // change notification has to be raised here by hand.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Recomputed on every read from the alarm log service, with no cached value.
        /// </summary>
        public bool CanAccessAlarms => alarmLogService.CanAccessLogsOnAnyServer();

	    /// <summary>
	    /// The panel hides whenever the log workspace itself is selected, so the log is not shown
	    /// twice.
	    /// </summary>
	    public Visibility PanelVisibility => selectedWorkspaceService.IsSelected(logControlViewModel)
	        ? Visibility.Collapsed
	        : Visibility.Visible;

        private void OnSelectedWorkspaceChanged(object sender, System.EventArgs e)
        {
            // Recomputes IsEnabled and then refreshes everything, because PanelVisibility is
            // derived from the same condition and has no setter of its own.
            IsEnabled = !selectedWorkspaceService.IsSelected(logControlViewModel);
            NotifyAllPropertiesChanged();
        }

        private void OnCanAccessLogsOnAnyServerChanged(object sender, System.EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
