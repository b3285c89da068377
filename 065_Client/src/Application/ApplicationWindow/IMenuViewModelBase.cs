/*
 * Common base for menu view models, exposing the selected workspace read-only.
 */
namespace Client.Application.ApplicationWindow
{
    using Application.Workspace;

    public interface IMenuViewModelBase
    {
        IWorkspaceControlViewModel SelectedWorkspace { get; }
    }
}
