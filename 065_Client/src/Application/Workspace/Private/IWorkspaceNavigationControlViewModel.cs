/*
 * Workspace navigation bindings: the workspace buttons and the main server selection control view
 * model.
 */
using System.Collections.Generic;
using Client.Common.UI.Controls.ServerSelection;

namespace Client.Application.Workspace.Private
{
    public interface IWorkspaceNavigationControlViewModel
    {
        IEnumerable<INavigationButtonViewModel> WorkspaceButtons { get; }

        IMainServerSelectionControlViewModel MainServerSelectionControlViewModel { get; }
    }
}
