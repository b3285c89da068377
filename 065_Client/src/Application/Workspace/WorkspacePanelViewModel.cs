/*
 * Drives the workspace panel: tab selection and expansion are read from and written to the shared
 * panel parameters, while enablement and visibility both follow whether the log control is the
 * selected workspace. The constructor subscribes to the task list's tab request and to workspace
 * changes. Each workspace change recomputes IsEnabled and raises change notification for every
 * property, so the computed PanelVisibility is re-read by the view.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Tasks;
using Client.Logs.WorkspaceLog;
using System;
using System.Windows;
using Client.Application.Alarms;

namespace Client.Application.Workspace
{
    public class WorkspacePanelViewModel : ViewModelBase, IWorkspacePanelViewModel
    {
        /// <summary>
        /// Tab index selected whenever the task list raises OpenTaskTab.
        /// </summary>
        private const int TaskTabIndex = 1;

        private readonly WorkspacePanelParameters parameters;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly ILogControlViewModel logControlViewModel;
        private readonly IAlarmLogControlToolBarViewModel alarmLogControlToolBarViewModel;
        private readonly ITaskListControlViewModel taskListControlViewModel;

        public WorkspacePanelViewModel(WorkspacePanelParameters parameters,
            ISelectedWorkspaceService selectedWorkspaceService,
            ILogControlViewModel logControlViewModel,
            IAlarmLogControlToolBarViewModel alarmLogControlToolBarViewModel,
            ITaskListControlViewModel taskListControlViewModel)
        {
            this.parameters = parameters;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.logControlViewModel = logControlViewModel;
            this.alarmLogControlToolBarViewModel = alarmLogControlToolBarViewModel;
            this.taskListControlViewModel = taskListControlViewModel;

            // Any OpenTaskTab request switches to the task tab, which also writes index 1 into the
            // settings through the parameters.
            taskListControlViewModel.OpenTaskTab += (sender, e) => SelectedTabItem = TaskTabIndex;

            selectedWorkspaceService.SelectedWorkspaceChanged += OnSelectedWorkspaceChanged;

            // Sets the starting state, since OnSelectedWorkspaceChanged only runs on later
            // changes: disabled while the log control is the selected workspace.
            IsEnabled = !selectedWorkspaceService.IsSelected(logControlViewModel);
        }

        public IAlarmLogControlToolBarViewModel AlarmLogControlToolBarViewModel { get { return alarmLogControlToolBarViewModel; } }

        public ITaskListControlViewModel TaskListControlViewModel { get { return taskListControlViewModel; } }

        public bool IsExpanded
        {
            get { return parameters.IsExpanded; }
            set
            {
                parameters.IsExpanded = value;

                // Notifies every property, not just IsExpanded, because the value lives in the
                // parameters and not in a change-tracked backing field.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsEnabled
        {
            get { return Property(() => IsEnabled); }
            set { Property(() => IsEnabled, value); }
        }

        public int SelectedTabItem
        {
            get
            {
                return parameters.SelectedTabItem;
            }

            set
            {
                parameters.SelectedTabItem = value;
                NotifyAllPropertiesChanged();
            }
        }

        private void OnSelectedWorkspaceChanged(object sender, EventArgs e)
        {
            IsEnabled = !selectedWorkspaceService.IsSelected(logControlViewModel);
            // IsEnabled notifies only itself, but PanelVisibility has no setter or backing field,
            // so a full notification is needed for the view to pick up the new visibility.
            NotifyAllPropertiesChanged();
        }

        public Visibility PanelVisibility
        {
            get
            {
                // Uses the same check as IsEnabled, so Collapsed pairs with IsEnabled false and
                // Visible with true; for example, selecting the log control gives disabled and
                // Collapsed.
                bool ret = selectedWorkspaceService.IsSelected(logControlViewModel);
                return ret ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
