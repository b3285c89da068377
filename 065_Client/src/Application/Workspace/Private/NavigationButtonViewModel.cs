/*
 * Backs one navigation button for a single workspace. The button's Name and AutomationId come from
 * that workspace. IsAccessible asks the permission service, and IsActive reads and writes the
 * selection through the selected-workspace service. Neither value is cached: when either service
 * raises its change event, the button re-announces all its properties, so bindings read the
 * current answers again.
 */
namespace Client.Application.Workspace.Private
{
    using System;

    using Telvonex.UI.Mvvm;

    using Client.Application.Workspace.Permission;
    using Client.Application.Workspace.Private.Permission;

    public class NavigationButtonViewModel : ViewModelBase, INavigationButtonViewModel
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspaceControlViewModel associatedWorkspace;
        private readonly IWorkspacePermissionService workspacePermissionService;

        public NavigationButtonViewModel(ISelectedWorkspaceService selectedWorkspaceService, IWorkspaceControlViewModel associatedWorkspace, IWorkspacePermissionService workspacePermissionService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.associatedWorkspace = associatedWorkspace;
            this.workspacePermissionService = workspacePermissionService;

            this.Name = associatedWorkspace.Name;

            // Both events lead to a full property refresh, because IsActive and IsAccessible are
            // recomputed on every read.
            selectedWorkspaceService.SelectedWorkspaceChanged += this.OnSelectedWorkspaceChanged;
            workspacePermissionService.PermissionsChanged += this.OnPermissionChanged;
        }

        public string AutomationId
        {
            get
            {
                return this.associatedWorkspace.AutomationId;
            }
        }

        public string Name { get; private set; }

        public bool IsAccessible
        {
            get
            {
                AccessResult result = this.workspacePermissionService.GetWorkspaceAccess(this.associatedWorkspace);
                // Only Granted counts. Denied and Unknown both disable the button, and the Acs
                // permission service returns Unknown before permissions are flushed.
                // AggregatedAccess is used here, so permission on any merged server is enough.
                return result.AggregatedAccess == Access.Granted;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.selectedWorkspaceService.IsSelected(this.associatedWorkspace);
            }

            set
            {
                // Only true is acted on. A false value is ignored, because a workspace is
                // deselected when another one is selected, which raises SelectedWorkspaceChanged
                // and refreshes this button.
                if (value)
                {
                    // Marks the change as user-triggered. The selection service also stores this
                    // workspace as the last used one.
                    this.selectedWorkspaceService.SelectWorkspaceByUser(this.associatedWorkspace);
                }
            }
        }

        public IWorkspaceControlViewModel Workspace
        {
            get
            {
                return this.associatedWorkspace;
            }
        }

        private void OnSelectedWorkspaceChanged(object sender, EventArgs evts)
        {
            this.NotifyAllPropertiesChanged();
        }

        private void OnPermissionChanged(object sender, EventArgs evts)
        {
            this.NotifyAllPropertiesChanged();
        }
    }
}
