/*
 * Reports whether the selected workspace is denied on the selected server. IsAccessDenied is
 * computed on each read. While the view is loaded, the view model listens to PermissionsChanged
 * and re-announces all its properties, so the binding reads the value again.
 */
namespace Client.Application.Workspace.Private.Permission
{
    using System;

    using Telvonex.UI.Mvvm;

    using Client.Application.Workspace.Permission;

    public class AcsAccessDeniedControlViewModel : ViewModelBase, IAccessDeniedControlViewModel
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspacePermissionService workspacePermissionService;

        public AcsAccessDeniedControlViewModel(ISelectedWorkspaceService selectedWorkspaceService, IWorkspacePermissionService workspacePermissionService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.workspacePermissionService = workspacePermissionService;
        }

        /// <summary>
        /// Uses Access rather than AggregatedAccess and tests only for Denied. The Unknown result
        /// returned before permissions arrive therefore does not show the denied state. Reading
        /// SelectedWorkspace may first pick the startup workspace.
        /// </summary>
        public bool IsAccessDenied => this.workspacePermissionService.GetWorkspaceAccess(this.selectedWorkspaceService.SelectedWorkspace).Access == Access.Denied;

        public override void OnLoaded()
        {
            // Paired with the removal in OnUnloaded, so the handler is attached only between those
            // two calls.
            this.workspacePermissionService.PermissionsChanged += this.NotifyChange;
        }

        public override void OnUnloaded()
        {
            this.workspacePermissionService.PermissionsChanged -= this.NotifyChange;
        }

        private void NotifyChange(object sender, EventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }
    }
}
