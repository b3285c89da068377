using System;
using System.Windows.Input;
using Client.Application.ViewNavigation;
using Client.Application.Workspace;
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// Shows the recordings of a camera view frame: navigates to the frame and selects the
    /// recordings workspace, which searches the recordings of the navigated view's cameras.
    /// </summary>
    public class QuickSearchCommand : ICommand
    {
        private readonly IViewNavigationService viewNavigationService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;

        public QuickSearchCommand(IViewNavigationService viewNavigationService, ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.viewNavigationService = viewNavigationService;
            this.selectedWorkspaceService = selectedWorkspaceService;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// The parameter is a camera view frame whose camera the user may play back.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            var camera = (parameter as CameraViewFrame)?.Camera;
            return camera?.UserPrivileges != null && camera.UserPrivileges.HasPlaybackAccess;
        }

        public void Execute(object parameter)
        {
            var cameraViewFrame = (CameraViewFrame)parameter;
            viewNavigationService.Navigate(cameraViewFrame);
            selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.Recordings);
        }
    }
}
