/*
 * View model for the workspace container under the AcsOnly registration. It exposes the top tool
 * bar, connection, license, remote access, reconnection, access-denied and notification view
 * models. It also creates both navigation view models in its constructor and creates the workspace
 * panel lazily. While the full-screen service reports full screen, it collapses the panel and
 * zeroes the controller area height and flyout width, then restores them when full screen closes.
 * OnLoaded attaches the full-screen handlers and navigation subscriptions, and OnUnloaded detaches
 * them, so the two calls must come in pairs.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Telvonex.UI.Mvvm;

using Client.Application.ApplicationWindow;
using Client.Application.Alarms;
using Client.Application.Settings;
using Client.Application.StatusBar;
using Client.Application.ViewNavigation;
using Client.Application.Workspace.AlarmsAndTasks;
using Client.Application.Workspace.Private.Permission;
using Client.Common.NotificationArea;
using Client.Common.Reconnection;
using Client.Common.UI.UIHelpers;
using Client.LiveView.FullScreen.Private;

namespace Client.Application.Workspace.Private.Acs
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsWorkspaceContainerControlViewModel
        : WorkspaceContainerControlViewModel
    {
        private readonly IReconnectionControlViewModel reconnectionControlViewModel;
        private readonly IAccessDeniedControlViewModel accessDeniedControlViewModel;
        private readonly IWorkspacePanelSettings workspacePanelSettings;
        private readonly IConnectionStatusViewModel connectionStatusViewModel;
        private readonly ILicenseStatusViewModel licenseStatusViewModel;
        private readonly IRemoteAccessUsageStatusViewModel remoteAccessUsageStatusViewModel;
        private readonly INotificationCounterControlViewModel notificationCounterControlViewModel;
        private readonly IFullScreenService fullScreenService;
        private readonly Func<WorkspacePanelParameters, IWorkspacePanelViewModel> workspacePanelProvider;

        /// <summary>
        /// Panel expanded state captured when full screen opens, so that closing full screen can
        /// put it back.
        /// </summary>
        private bool isWorkspacePanelExpandedBeforeFullScreen;
        /// <summary>
        /// Cached panel view model; it stays null until WorkspacePanelViewModel is first read. The
        /// full-screen handlers read and write this field directly.
        /// </summary>
        private IWorkspacePanelViewModel workspacePanelViewModel;

        public AcsWorkspaceContainerControlViewModel(
            ISelectedWorkspaceService selectedWorkspaceService, 
            IWorkspaceNavigationControlViewModel workspaceNavigationControlViewModel, 
            IMenuControlViewModel menuControlViewModel,
            IWorkspaceControlService workspaceControlService,
            IReconnectionControlViewModel reconnectionControlViewModel,
            IAccessDeniedControlViewModel accessDeniedControlViewModel,
            Func<WorkspacePanelParameters, IWorkspacePanelViewModel> workspacePanelProvider,
            IWorkspacePanelSettings workspacePanelSettings,
            IConnectionStatusViewModel connectionStatusViewModel,
            ILicenseStatusViewModel licenseStatusViewModel,
            IRemoteAccessUsageStatusViewModel remoteAccessUsageStatusViewModel,
            INotificationCounterControlViewModel notificationCounterControlViewModel,
            INotificationAreaControlViewModel notificationAreaControlViewModel,
            IFullScreenService fullScreenService,
            ITopToolBarViewModel topToolBarViewModel,
            IGeneralUserSettings generalUserSettings,
            Func<ViewNavigationControlViewModel> viewNavigationViewModelProvider,
			Func<TreeViewNavigationControlViewModel> treeViewNavigationViewModelProvider) 
            : base(selectedWorkspaceService, workspaceNavigationControlViewModel, menuControlViewModel, workspaceControlService, generalUserSettings)
        {
            TopToolBarViewModel = topToolBarViewModel;
            this.notificationCounterControlViewModel = notificationCounterControlViewModel;
            NotificationAreaControlViewModel = notificationAreaControlViewModel;
            this.fullScreenService = fullScreenService;
            this.reconnectionControlViewModel = reconnectionControlViewModel;
            this.accessDeniedControlViewModel = accessDeniedControlViewModel;
            this.workspacePanelProvider = workspacePanelProvider;
            this.workspacePanelSettings = workspacePanelSettings;
            this.connectionStatusViewModel = connectionStatusViewModel;
            this.licenseStatusViewModel = licenseStatusViewModel;
            this.remoteAccessUsageStatusViewModel = remoteAccessUsageStatusViewModel;

            // The command is enabled only while IsNotInFullScreen is true, as
            // CanOpenApplicationMenu checks.
            OpenContextMenu = new RelayCommand(OpenApplicationMenu, CanOpenApplicationMenu);

            // These are the initial values for the non-full-screen state. PositiveInfinity leaves
            // the max height and width unconstrained, and OnFullScreenClosed restores these same
            // values.
            ControllerAreasMaxHeight = double.PositiveInfinity;
            FlyoutMaxWidth = double.PositiveInfinity;
            IsNotInFullScreen = true;

            // Both navigation view models are created once here from their factories, but their
            // event subscriptions only start in OnLoaded.
            ViewNavigationControlViewModel = viewNavigationViewModelProvider.Invoke();
            TreeViewNavigationControlViewModel = treeViewNavigationViewModelProvider.Invoke();
        }

        public ITopToolBarViewModel TopToolBarViewModel { get; private set; }

        public ICommand OpenContextMenu { get; private set; }

        public IReconnectionControlViewModel ReconnectionControlViewModel => reconnectionControlViewModel;

        public IAccessDeniedControlViewModel AccessDeniedControlViewModel => accessDeniedControlViewModel;

        public IWorkspacePanelViewModel WorkspacePanelViewModel =>
            workspacePanelViewModel ?? (workspacePanelViewModel = workspacePanelProvider.Invoke(new WorkspacePanelParameters(workspacePanelSettings)));

        public IConnectionStatusViewModel ConnectionStatusViewModel => connectionStatusViewModel;

        public ILicenseStatusViewModel LicenseStatusViewModel => licenseStatusViewModel;

        public IRemoteAccessUsageStatusViewModel RemoteAccessUsageStatusViewModel => remoteAccessUsageStatusViewModel;

        public INotificationCounterControlViewModel NotificationCounterControlViewModel => notificationCounterControlViewModel;

        public INotificationAreaControlViewModel NotificationAreaControlViewModel { get; private set; }

        /// <summary>
        /// This and the following bindable properties keep their values in the base class's Get/Set
        /// store instead of in fields.
        /// </summary>
        public double ControllerAreasMaxHeight
        {
            get => Get<double>();
            set => Set(value);
        }

        public double FlyoutMaxWidth
        {
            get => Get<double>();
            set => Set(value);
        }
        
        public bool IsNotInFullScreen
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Computed on each read from the base class's SelectedWorkspace; it is true only for the
        /// Live View workspace.
        /// </summary>
        public bool ShowOptimizationPreference => SelectedWorkspace.Identifier == WorkspaceIdentifier.LiveView;

		public ViewNavigationControlViewModel ViewNavigationControlViewModel
		{
			get => Get<ViewNavigationControlViewModel>();
			set => Set(value);
        }

		public TreeViewNavigationControlViewModel TreeViewNavigationControlViewModel
		{
			get => Get<TreeViewNavigationControlViewModel>();
			set => Set(value);
		}

		/// <inheritdoc />
		public override void OnLoaded()
        {
            // These handlers are detached again in OnUnloaded. Calling OnLoaded twice without an
            // unload in between would attach them twice.
            fullScreenService.FullScreenOpened += OnFullScreenOpened;
            fullScreenService.FullScreenClosed += OnFullScreenClosed;

            // Both async start-ups run without being awaited and are passed to FailOnFaulted. The
            // null-conditional skips a navigation model that has been set to null.
            ViewNavigationControlViewModel?.SubscribeToEventsAsync().FailOnFaulted();
            TreeViewNavigationControlViewModel?.InitAsync().FailOnFaulted();
            base.OnLoaded();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            fullScreenService.FullScreenOpened -= OnFullScreenOpened;
            fullScreenService.FullScreenClosed -= OnFullScreenClosed;

            ViewNavigationControlViewModel?.UnSubscribeToEvents();
            TreeViewNavigationControlViewModel?.UnSubscribeToEvents();
            base.OnUnloaded();
        }

        private void OnFullScreenOpened(object sender, EventArgs e)
        {
            // Saves the panel state before collapsing it. For example, an expanded panel is
            // recorded as true, set to false here, and set back to true when full screen closes.
            isWorkspacePanelExpandedBeforeFullScreen = workspacePanelViewModel.IsExpanded;
            workspacePanelViewModel.IsExpanded = false;
            // A max of 0 leaves no room for the controller areas or the flyout. Setting
            // IsNotInFullScreen to false also makes CanOpenApplicationMenu return false.
            ControllerAreasMaxHeight = 0;
            FlyoutMaxWidth = 0;
            IsNotInFullScreen = false;
        }

        /// <summary>
        /// Reverses OnFullScreenOpened: the limits go back to PositiveInfinity and the panel to its
        /// saved expanded state before IsNotInFullScreen turns true again.
        /// </summary>
        private void OnFullScreenClosed(object sender, EventArgs e)
        {
            ControllerAreasMaxHeight = double.PositiveInfinity;
            FlyoutMaxWidth = double.PositiveInfinity;
            workspacePanelViewModel.IsExpanded = isWorkspacePanelExpandedBeforeFullScreen;
            
            IsNotInFullScreen = true;
        }

        /// <summary>
        /// Expects the command parameter to be a dependency object with a MenuButtonControl beneath
        /// it. It opens that control's inner menuButton context menu directly.
        /// </summary>
        private static void OpenApplicationMenu(object parameter)
        {
            var button = (DependencyObject)parameter;
            var menuButton = button.FindChild<MenuButtonControl>();
            menuButton.menuButton.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Returns IsNotInFullScreen, so the menu command is disabled while full screen is open.
        /// </summary>
        private bool CanOpenApplicationMenu(object obj)
        {
            return IsNotInFullScreen;
        }
    }
}
