namespace Client.Application.Workspace.Private.Permission
{
    /// <summary>
    /// Decides whether the user may open one workspace.
    /// </summary>
    public interface IPermissionEvaluator
    {
        WorkspaceIdentifier WorkspaceIdentifier { get; }

        AccessResult Evaluate();
    }
}
