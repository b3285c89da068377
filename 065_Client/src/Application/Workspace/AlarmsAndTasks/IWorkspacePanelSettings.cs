/*
 * Workspace panel settings: the selected tab index and an expanded flag.
 */
namespace Client.Application.Workspace.AlarmsAndTasks
{
    public interface IWorkspacePanelSettings
    {
        int SelectedWorkspacePanelTabIndex { get; set; }

        bool IsWorkspacePanelExpanded { get; set; }
    }
}
