/*
 * Returns the workspace control view for a given workspace view model.
 */
namespace Client.Application.Workspace.Private
{
    public interface IWorkspaceControlService
    {
        IWorkspaceControl GetControlByViewModel(IWorkspaceControlViewModel viewModel);
    }
}
