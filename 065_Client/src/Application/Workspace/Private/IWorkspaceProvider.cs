using System.Collections.Generic;

namespace Client.Application.Workspace.Private
{
    /// <summary>
    /// Interface for providing the workspaces of the product (ACS or ACM)
    /// </summary>
    public interface IWorkspaceProvider
    {
        /// <summary>
        /// The workspaces, in the order they are shown.
        /// </summary>
        IEnumerable<IWorkspaceControlViewModel> Workspaces { get; }
    }
}
