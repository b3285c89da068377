using System.Windows.Controls;

namespace Client.Application.Workspace.Private
{
    /// <summary>
    /// Interface for providing the workspace control view based on the workspace view model
    /// </summary>
    public interface IWorkspaceControlProvider
    {
        /// <summary>
        /// Returns the view control matching the workspace view model.
        /// </summary>
        IWorkspaceControl GetWorkspaceControl(IWorkspaceControlViewModel workspaceControlViewModel);
    }
}
