/*
 * Base view model for workspace containers. It exposes the selected workspace, its control, the
 * navigation and menu view models, and the bottom panel height. A workspace selection change
 * refreshes every bound property, so SelectedWorkspaceControl is requested again for the new
 * workspace. The panel height is read from and written to the general user settings, so it is kept
 * between sessions.
 */
using System.Windows;
using Client.Application.ApplicationWindow;
using Client.Application.Settings;
using Client.Application.Workspace.Private;
using Telvonex.UI.Mvvm;

namespace Client.Application.Workspace
{
    public abstract class WorkspaceContainerControlViewModel : ViewModelBase, IWorkspaceContainerControlViewModel
	{
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspaceNavigationControlViewModel workspaceNavigationControlViewModel;
        private readonly IMenuControlViewModel menuControlViewModel;
	    private readonly IWorkspaceControlService workspaceControlService;
	    private readonly IGeneralUserSettings generalUserSettings;

	    protected WorkspaceContainerControlViewModel(ISelectedWorkspaceService selectedWorkspaceService, IWorkspaceNavigationControlViewModel workspaceNavigationControlViewModel, IMenuControlViewModel menuControlViewModel, IWorkspaceControlService workspaceControlService, IGeneralUserSettings generalUserSettings)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.workspaceNavigationControlViewModel = workspaceNavigationControlViewModel;
            this.menuControlViewModel = menuControlViewModel;
            this.workspaceControlService = workspaceControlService;
            this.generalUserSettings = generalUserSettings;

            // The handler is never unsubscribed, so it lives as long as the selected workspace
            // service holds it.
            selectedWorkspaceService.SelectedWorkspaceChanged += (o, e) => NotifyAllPropertiesChanged();
        }

	    public IWorkspaceControlViewModel SelectedWorkspace => selectedWorkspaceService.SelectedWorkspace;
	    public IWorkspaceNavigationControlViewModel WorkspaceNavigationControlViewModel => workspaceNavigationControlViewModel;
        public IMenuControlViewModel MenuControlViewModel => menuControlViewModel;
        /// <summary>
        /// Computed on each read, and each read also sets the control's DataContext to the selected
        /// view model.
        /// </summary>
        public object SelectedWorkspaceControl => workspaceControlService.GetControlByViewModel(SelectedWorkspace);

	    public GridLength WorkspacePanelControlHeight
        {
            get => generalUserSettings.BottomContentHeight;
            set
            {
                generalUserSettings.BottomContentHeight = value;
                // Writes the new height to the settings first, then stores it through Set so the
                // change is announced. The getter still reads from the settings.
                Set(value);
            }
        }

        /// <summary>
        /// Fixed default height of 170 for the bottom panel, returned by this read-only property.
        /// </summary>
        public double WorkspacePanelControlDefaultHeight => 170;
    }
}
