/*
 * Exposes all workspace toolbar view models as one sequence.
 */
using System.Collections.Generic;

namespace Client.Application.ApplicationWindow
{
    public interface IWorkspaceToolBarControlViewModel
    {
        IEnumerable<IToolBarViewModelBase> WorkspaceToolBars { get; }
    }
}
