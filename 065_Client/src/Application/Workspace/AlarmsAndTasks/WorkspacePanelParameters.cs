/*
 * Wraps the injected workspace panel settings so the panel's selected tab index and expanded flag
 * are read from and written straight to that settings object, with no local copy.
 */
using Client.Common.Cache;

namespace Client.Application.Workspace.AlarmsAndTasks
{
    public class WorkspacePanelParameters
    {
        private readonly IWorkspacePanelSettings workspacePanelSettings;

        public WorkspacePanelParameters(IWorkspacePanelSettings workspacePanelSettings)
        {
            this.workspacePanelSettings = workspacePanelSettings;
        }

        /// <summary>
        /// Index of the active panel tab, stored as SelectedWorkspacePanelTabIndex in the settings.
        /// </summary>
        public int SelectedTabItem
        {
            get => workspacePanelSettings.SelectedWorkspacePanelTabIndex;
            set => workspacePanelSettings.SelectedWorkspacePanelTabIndex = value;
        }

        /// <summary>
        /// Every read and write passes through to the settings object, so the value is whatever the
        /// settings currently hold.
        /// </summary>
        public bool IsExpanded
        {
            get => workspacePanelSettings.IsWorkspacePanelExpanded;
            set => workspacePanelSettings.IsWorkspacePanelExpanded = value;
        }
    }
}
