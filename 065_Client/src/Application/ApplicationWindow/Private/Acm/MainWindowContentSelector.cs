/*
 * Decides what the main window shows by watching server selection. It shows the log-on view at
 * start, switches to the workspace area when a first server is selected, and returns to log-on
 * when the last one is deselected. Start pushes the initial content into the main window view
 * model. The subscription made in the constructor lasts until Stop. Each transition compares the
 * event's old and new server ids against ServerId.Empty, so switching between two non-empty
 * servers changes nothing.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn;
using Client.Application.Workspace;
using CA.Core.FeatureToggling;
using Client.Tabs.Main;
using JetBrains.Annotations;

namespace Client.Application.ApplicationWindow.Private.Acm
{
    [UsedImplicitly]
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class MainWindowContentSelector : IAcmMainWindowContentSelector, global::Client.Application.ApplicationWindow.IMainWindowContentSelector
    {
        private readonly IMainTabViewModel mainTabViewModel;
        private readonly IAcmMainWindowViewModel acmMainWindowViewModel;
        private readonly ILogOnControlViewModel logOnControl;
        private readonly Lazy<IWorkspaceContainerControlViewModel> workspaceContainerControlViewModel;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IServerSelectionService serverSelectionService;

        public MainWindowContentSelector(
            IMainTabViewModel mainTabViewModel,
            IAcmMainWindowViewModel acmMainWindowViewModel,
            ILogOnControlViewModel logOnControl,
            Lazy<IWorkspaceContainerControlViewModel> workspaceContainerControlViewModel,
            IServerSelectionService serverSelectionService, 
            ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.mainTabViewModel = mainTabViewModel;
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.logOnControl = logOnControl;
            this.workspaceContainerControlViewModel = workspaceContainerControlViewModel;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.serverSelectionService = serverSelectionService;
            // Subscribed until Stop.
            serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
            // Log-on is the initial content. The main window shows nothing from this selector
            // until Start runs.
            InitialContent = logOnControl;
        }

        public IViewModelBase InitialContent { get; private set; }

        public void Start()
        {
            acmMainWindowViewModel.MainWindowContent = InitialContent;
        }

        public void Stop()
        {
            serverSelectionService.SelectedServerChanged -= HandleSelectedServerChanged;
        }

        private void ShowLogOn()
        {
            // The reference check keeps a repeated empty selection from re-setting the content and
            // logging again.
            if (acmMainWindowViewModel.MainWindowContent != logOnControl)
            {
                Log.Info("Logged out from last server to first server - Show log on");
                acmMainWindowViewModel.MainWindowContent = logOnControl;
            }
        }

        private void ShowWorkspaceContainer()
        {
            // Reading Value creates the container on the first switch. The startup workspace is
            // set only when the container is not already shown, so a repeated event does not reset
            // the user's workspace.
            if (acmMainWindowViewModel.MainWindowContent != workspaceContainerControlViewModel.Value)
            {
                selectedWorkspaceService.SetStartupWorkspace();
                acmMainWindowViewModel.MainWindowContent = workspaceContainerControlViewModel.Value;
            }
        }

        /// <summary>
        /// Traced cases: Empty→A shows the workspace area; A→Empty shows log-on; A→B does nothing;
        /// Empty→Empty takes the first branch.
        /// </summary>
        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            if (e.OldServerId == ServerId.Empty)
            {
                if (DevelopmentFeatures.NewClientStructure)
                {
                    // In this branch the main tab is assigned without a sameness check and without
                    // setting a startup workspace.
                    acmMainWindowViewModel.MainWindowContent = mainTabViewModel;
                }
                else
                {
                    ShowWorkspaceContainer();
                }
            }
            else if (e.NewServerId == ServerId.Empty)
            {
                ShowLogOn();
            }
        }
    }
}
