/*
 * Holds the workspace panel's selected tab index and whether the panel is expanded.
 */
namespace Client.Application.Workspace
{
    public interface IWorkspacePanelSettings
    {
        int SelectedWorkspacePanelTabIndex { get; set; }
        bool IsWorkspacePanelExpanded { get; set; }
    }
}
