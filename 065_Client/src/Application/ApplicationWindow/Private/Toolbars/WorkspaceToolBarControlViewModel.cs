using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;

namespace Client.Application.ApplicationWindow.Private.Toolbars
{
    /// <summary>
    /// View model used as data context for the control that displays all toolbars.
    /// </summary>
    public class WorkspaceToolBarControlViewModel : ViewModelBase, IWorkspaceToolBarControlViewModel
    {
        private readonly IWorkspaceService workspaceService;

        public WorkspaceToolBarControlViewModel(IWorkspaceService workspaceService)
        {
            this.workspaceService = workspaceService;
        }

        /// <summary>
        /// Aggregates all toolbars from all workspaces. 
        /// </summary>
        /// <remarks>
        /// This is done to be able to use only a single ItemsControl.
        /// This is logically way better instead of introducing a new ItemsControl for each workspace.
        /// </remarks>
        public IEnumerable<IToolBarViewModelBase> WorkspaceToolBars
        {
            // Builds a new list on every get, with toolbars grouped in the order of
            // workspaceService.Workspaces. Later changes to the workspaces are not signalled from
            // here.
            get
            {
                var toolBars = new List<IToolBarViewModelBase>();

                foreach (var workspace in workspaceService.Workspaces)
                {
                    toolBars.AddRange(workspace.ToolBars);
                }

                return toolBars;
            }
        }
    }
}
