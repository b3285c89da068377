/*
 * Exposes the available workspace view models as one read-only sequence.
 */
using System.Collections.Generic;

namespace Client.Application.Workspace
{
    public interface IWorkspaceService
    {
        IEnumerable<IWorkspaceControlViewModel> Workspaces
        {
            get;
        }
    }
}
