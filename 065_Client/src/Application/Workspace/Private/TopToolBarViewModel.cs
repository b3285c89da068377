/*
 * Groups the workspace tool bar and workspace navigation view models so the top tool bar can bind
 * to both through one object. Both are set once in the constructor.
 */
namespace Client.Application.Workspace.Private
{
    using Telvonex.UI.Mvvm;

    using Client.Application.ApplicationWindow;

    internal class TopToolBarViewModel : ViewModelBase, ITopToolBarViewModel
    {
        public TopToolBarViewModel(
            IWorkspaceToolBarControlViewModel workspaceToolBarControlViewModel,
            IWorkspaceNavigationControlViewModel workspaceNavigationControlViewModel)
        {
            this.WorkspaceNavigationControlViewModel = workspaceNavigationControlViewModel;
            this.WorkspaceToolBarControlViewModel = workspaceToolBarControlViewModel;
        }

        public IWorkspaceToolBarControlViewModel WorkspaceToolBarControlViewModel { get; private set; }

        public IWorkspaceNavigationControlViewModel WorkspaceNavigationControlViewModel { get; private set; }
    }
}
