/*
 * Resolves the control for a workspace view model through a lazily created provider, then sets
 * that view model as the control's DataContext before returning it.
 */
using System;
using Client.Application.Workspace.Private;

namespace Client.Application.Workspace
{
    public class WorkspaceControlService : IWorkspaceControlService
    {
        /// <summary>
        /// Lazy defers building the provider until the first control request.
        /// </summary>
        private readonly Lazy<IWorkspaceControlProvider> workspaceControlProvider;

        public WorkspaceControlService(Lazy<IWorkspaceControlProvider> workspaceControlProvider)
        {
            this.workspaceControlProvider = workspaceControlProvider;
        }

        public IWorkspaceControl GetControlByViewModel(IWorkspaceControlViewModel viewModel)
        {
            var workspaceControl = workspaceControlProvider.Value.GetWorkspaceControl(viewModel);
            // Each call sets the DataContext again, so a reused control is always bound to the
            // view model it was requested for.
            workspaceControl.DataContext = viewModel;
            return workspaceControl;
        }
    }
}
