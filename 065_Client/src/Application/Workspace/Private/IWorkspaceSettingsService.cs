/*
 * Stores the last used workspace and reports whether a custom startup workspace is configured.
 */
namespace Client.Application.Workspace.Private
{
    public interface IWorkspaceSettingsService
    {
        WorkspaceIdentifier LastUsedWorkspace { get; set; }

        string CustomStartupWorkspace { get; }

        bool IsUsingCustomStartupWorkspace { get; }
    }
}
