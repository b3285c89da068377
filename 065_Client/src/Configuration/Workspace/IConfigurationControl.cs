using Client.Application.Workspace;

namespace Client.Configuration.Workspace
{
    /// <summary>
    /// The control of the configuration workspace.
    /// </summary>
    public interface IConfigurationControl : IWorkspaceControl
    {
    }
}
