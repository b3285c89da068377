/*
 * View model for the workspace container under the AcmOnly registration. It adds the tool bar,
 * flyout bar, status bar, reconnection, notification counter, notification area and workspace
 * panel to what the base container class handles. The selected-workspace service, navigation, menu
 * control, workspace control service and general user settings go straight to the base
 * constructor. The other dependencies are kept here and exposed unchanged as read-only properties.
 * Only the workspace panel view model is built here, on first read, from the injected factory and
 * the panel settings.
 */
using System;

using Client.Application.ApplicationWindow;
using Client.Common.Reconnection;
using Client.Application.StatusBar;
using Client.Common.Flyout;
using Client.Common.NotificationArea;
using Client.Application.Settings;
using Client.Application.Alarms;
using Client.Application.Workspace.AlarmsAndTasks;

namespace Client.Application.Workspace.Private.Acm
{
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmWorkspaceContainerControlViewModel
        : WorkspaceContainerControlViewModel
        , IAcmWorkspaceContainerControlViewModel
    {
        private readonly IWorkspaceToolBarControlViewModel workspaceToolBarControlViewModel;
        private readonly IWorkspaceFlyoutBarViewModel workspaceFlyoutBarViewModel;
        private readonly IStatusBarControlViewModel statusBarControlViewModel;
        private readonly IWorkspacePanelSettings workspacePanelSettings;
        private readonly IReconnectionControlViewModel reconnectionControlViewModel;
        private readonly INotificationCounterControlViewModel notificationCounterControlViewModel;
        /// <summary>
        /// Factory that turns panel parameters into a panel view model; it is called from
        /// WorkspacePanelViewModel only while no panel is cached.
        /// </summary>
        private readonly Func<WorkspacePanelParameters, IWorkspacePanelViewModel> workspacePanelProvider;
        /// <summary>
        /// Cached panel view model; it stays null until WorkspacePanelViewModel is first read.
        /// </summary>
        private IWorkspacePanelViewModel workspacePanelViewModel;

        public AcmWorkspaceContainerControlViewModel(
            ISelectedWorkspaceService selectedWorkspaceService, 
            IWorkspaceNavigationControlViewModel workspaceNavigationControlViewModel, 
            IMenuControlViewModel menuControlViewModel, 
            IWorkspaceToolBarControlViewModel workspaceToolBarControlViewModel,
            IWorkspaceControlService workspaceControlService,
            IWorkspaceFlyoutBarViewModel workspaceFlyoutBarViewModel,
            IStatusBarControlViewModel statusBarControlViewModel,
            Func<WorkspacePanelParameters, IWorkspacePanelViewModel> workspacePanelProvider,
            IWorkspacePanelSettings workspacePanelSettings,
            IReconnectionControlViewModel reconnectionControlViewModel,
            INotificationCounterControlViewModel notificationCounterControlViewModel,
            INotificationAreaControlViewModel notificationAreaControlViewModel,
            IGeneralUserSettings generalUserSettings) 
            : base(selectedWorkspaceService, workspaceNavigationControlViewModel, menuControlViewModel, workspaceControlService, generalUserSettings)
        {
            this.workspaceToolBarControlViewModel = workspaceToolBarControlViewModel;
            this.workspaceFlyoutBarViewModel = workspaceFlyoutBarViewModel;
            this.statusBarControlViewModel = statusBarControlViewModel;
            this.workspacePanelProvider = workspacePanelProvider;
            this.workspacePanelSettings = workspacePanelSettings;
            this.reconnectionControlViewModel = reconnectionControlViewModel;
            this.notificationCounterControlViewModel = notificationCounterControlViewModel;
            // The notification area is kept in an auto-property with a private setter, and nothing
            // in this class changes it after construction.
            NotificationAreaControlViewModel = notificationAreaControlViewModel;
        }

        public IWorkspaceToolBarControlViewModel WorkspaceToolBarControlViewModel => workspaceToolBarControlViewModel;

        public IWorkspaceFlyoutBarViewModel WorkspaceFlyoutBarViewModel => workspaceFlyoutBarViewModel;

        public IStatusBarControlViewModel StatusBarControlViewModel => statusBarControlViewModel;

        public IReconnectionControlViewModel ReconnectionControlViewModel => reconnectionControlViewModel;

        /// <summary>
        /// The first read wraps the panel settings in WorkspacePanelParameters, invokes the factory
        /// and stores the result. Every later read returns that stored instance without calling the
        /// factory again.
        /// </summary>
        public IWorkspacePanelViewModel WorkspacePanelViewModel => 
            workspacePanelViewModel ?? (workspacePanelViewModel = workspacePanelProvider.Invoke(new WorkspacePanelParameters(workspacePanelSettings)));

        public INotificationCounterControlViewModel NotificationCounterControlViewModel => notificationCounterControlViewModel;

        public INotificationAreaControlViewModel NotificationAreaControlViewModel { get; private set; }
    }
}
