/*
 * Holds the selected workspace, which can be set directly, chosen by identifier, by the user or as
 * the startup workspace, and raises SelectedWorkspaceChanged. Selecting by identifier returns a
 * bool.
 */
using System;
using Client.Application.Workspace.Private.Permission;

namespace Client.Application.Workspace
{
    public interface ISelectedWorkspaceService
    {
        event EventHandler<WorkspaceChangedEventArgs> SelectedWorkspaceChanged;

        IWorkspaceControlViewModel SelectedWorkspace { get; set; }

        WorkspaceIdentifier SelectedWorkspaceByIdentifier { get; }

        bool IsSelected(IWorkspaceControlViewModel workspaceControlViewModel);

        bool SelectWorkspaceByIdentifier(WorkspaceIdentifier workspaceIdentifier);

        void SetStartupWorkspace();

        void SelectWorkspaceByUser(IWorkspaceControlViewModel newSelectedWorkspace);
    }
}
