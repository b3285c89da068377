/*
 * Single-instance menu view model for camera management. IsEnabled is true when the selection
 * service reports the camera management control as the selected workspace content.
 */
using Telvonex.Core.DependencyInjection;
using Client.Application.ApplicationWindow;
using Client.Application.Workspace;

namespace Client.Management.WorkspaceCameraManagement
{
    [SingleInstanceAttribute]
    public class CameraManagementMenuViewModel : MenuViewModelBase, ICameraManagementMenuViewModel
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly ICameraManagementControlViewModel cameraManagementControlViewModel;

        public CameraManagementMenuViewModel(ISelectedWorkspaceService selectedWorkspaceService, ICameraManagementControlViewModel cameraManagementControlViewModel) : base(selectedWorkspaceService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.cameraManagementControlViewModel = cameraManagementControlViewModel;
        }

        /// <summary>
        /// Evaluated on each read rather than stored, so it reflects the selection at the moment it
        /// is read.
        /// </summary>
        public bool IsEnabled => selectedWorkspaceService.IsSelected(this.cameraManagementControlViewModel);
    }
}
