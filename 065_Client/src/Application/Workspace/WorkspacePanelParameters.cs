/*
 * Adapts the workspace panel settings to view model names, passing every read and write straight
 * through to the injected settings object, so nothing is cached here and each change lands in the
 * settings at once.
 */
namespace Client.Application.Workspace
{
    public class WorkspacePanelParameters
    {
        private readonly IWorkspacePanelSettings workspacePanelSettings;

        public WorkspacePanelParameters(IWorkspacePanelSettings workspacePanelSettings)
        {
            this.workspacePanelSettings = workspacePanelSettings;
        }

        public int SelectedTabItem
        {
            get { return workspacePanelSettings.SelectedWorkspacePanelTabIndex; }
            set { workspacePanelSettings.SelectedWorkspacePanelTabIndex = value; }
        }

        public bool IsExpanded
        {
            get { return workspacePanelSettings.IsWorkspacePanelExpanded; }
            set { workspacePanelSettings.IsWorkspacePanelExpanded = value; }
        }
    }
}
