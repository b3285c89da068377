/*
 * Top toolbar view model that combines the workspace toolbar control and workspace navigation
 * control view models.
 */
using Client.Application.ApplicationWindow;
using Client.Application.Workspace.Private;

namespace Client.Application.Workspace
{
    public interface ITopToolBarViewModel
    {
        IWorkspaceToolBarControlViewModel WorkspaceToolBarControlViewModel { get; }

        IWorkspaceNavigationControlViewModel WorkspaceNavigationControlViewModel { get; }
    }
}
