/*
 * Picks what the ACS main window shows, based on server log-on changes. It starts with the log-on
 * control, which Start puts into the window. It then follows SelectedServerChanged until Stop
 * removes the handler. Moving from no server to a server clears the caches and shows either the
 * tab view or the workspace container, depending on a development feature flag. Moving from a
 * server to no server clears the caches and brings back the log-on control.
 */
using System;
using Client.Tabs.Main;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.LogOn;
using Client.Application.Workspace;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;

namespace Client.Application.ApplicationWindow.Private.Acs
{
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class MainWindowContentSelector : IAcsMainWindowContentSelector, global::Client.Application.ApplicationWindow.IMainWindowContentSelector
    {
        private readonly IMainTabViewModel mainTabViewModel;
        private readonly IViewCacheService viewCacheService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IAcsMainWindowViewModel acsMainWindowViewModel;
        private readonly ILogOnControlViewModel logOnControl;
        /// <summary>
        /// Lazy, so the workspace container is created the first time it is compared or shown, and
        /// only on the path that does not use the new client structure.
        /// </summary>
        private readonly Lazy<IWorkspaceContainerControlViewModel> workspaceContainerControlViewModel;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IServerSelectionService serverSelectionService;

        public MainWindowContentSelector(
            IMainTabViewModel mainTabViewModel,
            IViewCacheService viewCacheService,
            ICameraCacheService cameraCacheService,
            IAcsMainWindowViewModel acsMainWindowViewModel,
            ILogOnControlViewModel logOnControl,
            Lazy<IWorkspaceContainerControlViewModel> workspaceContainerControlViewModel,
            IServerSelectionService serverSelectionService,
            ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.mainTabViewModel = mainTabViewModel;
            this.viewCacheService = viewCacheService;
            this.cameraCacheService = cameraCacheService;
            this.acsMainWindowViewModel = acsMainWindowViewModel;
            this.logOnControl = logOnControl;
            this.workspaceContainerControlViewModel = workspaceContainerControlViewModel;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.serverSelectionService = serverSelectionService;

            // Subscribed for the life of the selector; Stop is the only place that removes the
            // handler.
            serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
            InitialContent = logOnControl;
        }

        /// <summary>
        /// Always the log-on control; it is set once in the constructor.
        /// </summary>
        public IViewModelBase InitialContent { get; private set; }

        public void Start()
        {
            acsMainWindowViewModel.MainWindowContent = InitialContent;
        }

        public void Stop()
        {
            serverSelectionService.SelectedServerChanged -= HandleSelectedServerChanged;
        }

        private void ShowLogOn()
        {
            // The check stops a repeated log-off from reassigning the content and logging again
            // when the log-on screen is already shown.
            if (acsMainWindowViewModel.MainWindowContent != logOnControl)
            {
                Log.Info("Logged out from last server to first server - Show log on");
                acsMainWindowViewModel.MainWindowContent = logOnControl;
            }
        }

        private void ShowWorkspaceContainer()
        {
            if (acsMainWindowViewModel.MainWindowContent != workspaceContainerControlViewModel.Value)
            {
                Log.Info("Logged on to first server - Show workspaces");
                // The startup workspace is selected only when the container is about to be shown
                // for a real change, before it becomes the window content.
                selectedWorkspaceService.SetStartupWorkspace();
                acsMainWindowViewModel.MainWindowContent = workspaceContainerControlViewModel.Value;
            }
        }

        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // An empty old server id means nothing was selected before, so this is the first
            // log-on. A switch between two non-empty servers matches neither branch and leaves the
            // content and caches as they are.
            if (e.OldServerId == ServerId.Empty)
            {
                // Logged on to a server.
                cameraCacheService.Clear();

                // The view cache is cleared only under the new client structure; the camera cache
                // is cleared on both paths.
                if (DevelopmentFeatures.NewClientStructure)
                {
                    viewCacheService.Clear();
                }

                if (DevelopmentFeatures.NewClientStructure)
                {
                    Log.Info("Logged on to first server - Show tabs");
                    // This path sets the tab view directly, with no same-content check and no
                    // startup workspace selection.
                    acsMainWindowViewModel.MainWindowContent = mainTabViewModel;
                }
                else
                {
                    ShowWorkspaceContainer();
                }
            }
            else if (e.NewServerId == ServerId.Empty)
            {
                // Logged off the last server.
                cameraCacheService.Clear();

                if (DevelopmentFeatures.NewClientStructure)
                {
                    viewCacheService.Clear();
                }

                ShowLogOn();
            }
        }
    }
}
