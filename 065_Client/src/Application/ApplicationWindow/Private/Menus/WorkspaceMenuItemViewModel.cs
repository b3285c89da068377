/*
 * Menu entry for a single workspace: it shows the workspace name and reports or changes whether
 * that workspace is the selected one.
 */
using Client.Application.Workspace;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow.Private.Menus
{
    public class WorkspaceMenuItemViewModel : ViewModelBase, IWorkspaceMenuItemViewModel
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspaceControlViewModel workspaceControlViewModel;

        public WorkspaceMenuItemViewModel(ISelectedWorkspaceService selectedWorkspaceService, IWorkspaceControlViewModel workspaceControlViewModel)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.workspaceControlViewModel = workspaceControlViewModel;

            // Any change to the selection refreshes every item, so the entry that was active and
            // the one that becomes active both update their IsActive binding.
            selectedWorkspaceService.SelectedWorkspaceChanged += (o, e) => NotifyAllPropertiesChanged();
        }

        public string Name => workspaceControlViewModel.Name;

        public bool IsActive
        {
            get => selectedWorkspaceService.IsSelected(workspaceControlViewModel);
            // Only setting true has an effect, and it selects the workspace as a user action;
            // setting false does nothing.
            set
            {
                if (value)
                {
                    selectedWorkspaceService.SelectWorkspaceByUser(workspaceControlViewModel);
                }
            }
        }
    }
}
