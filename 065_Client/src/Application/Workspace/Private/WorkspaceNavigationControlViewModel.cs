/*
 * Supplies the navigation bar's data: one button view model per workspace, created through the
 * injected factory, and a server selection view model created on demand.
 */
namespace Client.Application.Workspace.Private
{
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI.Controls.ServerSelection;

    public class WorkspaceNavigationControlViewModel : ViewModelBase, IWorkspaceNavigationControlViewModel
    {
        private readonly System.Func<ServerSelectionControlParameters, IMainServerSelectionControlViewModel> serverSelection;
        private readonly IEnumerable<INavigationButtonViewModel> workspaceButtons;

        public WorkspaceNavigationControlViewModel(
            IWorkspaceService workspaceService,
            System.Func<ServerSelectionControlParameters, IMainServerSelectionControlViewModel> serverSelection,
            System.Func<IWorkspaceControlViewModel, INavigationButtonViewModel> navigationButtonProvider)
        {
            this.serverSelection = serverSelection;
            // ToList creates the buttons once, so every read returns the same instances for the
            // workspaces present at construction.
            this.workspaceButtons = workspaceService.Workspaces.Select(navigationButtonProvider).ToList();
        }

        public IEnumerable<INavigationButtonViewModel> WorkspaceButtons
        {
            get { return this.workspaceButtons; }
        }

        /// <summary>
        /// Each read calls the factory again with the same fixed parameters, so a new view model
        /// may be returned every time.
        /// </summary>
        public IMainServerSelectionControlViewModel MainServerSelectionControlViewModel => this.serverSelection(new ServerSelectionControlParameters(default(ServerId), false, true));
    }
}
