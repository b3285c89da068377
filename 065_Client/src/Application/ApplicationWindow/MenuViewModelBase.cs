/*
 * Base view model for menus that exposes the currently selected workspace from a shared selection
 * service. It raises change notification for every property whenever that selection changes, so
 * bindings in derived menus re-read their values.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;

namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Base class for all menu viewmodels.
    /// </summary>
    public class MenuViewModelBase : ViewModelBase, IMenuViewModelBase
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;

        public MenuViewModelBase(ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;

            // Notifying all properties, not just SelectedWorkspace, also refreshes any property a
            // derived class computes from the selection.
            selectedWorkspaceService.SelectedWorkspaceChanged += (sender, args) =>
                                                                     {
                                                                         NotifyAllPropertiesChanged();
                                                                     };
        }

        public IWorkspaceControlViewModel SelectedWorkspace
        {
            // Read from the service on each get rather than cached, so it is current when the
            // notification fires.
            get { return selectedWorkspaceService.SelectedWorkspace; }
        }

        protected ISelectedWorkspaceService SelectedWorkspaceService
        {
            get { return selectedWorkspaceService; }
        }
    }
}
