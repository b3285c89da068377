namespace Client.Application.Workspace.Private.Permission
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// What callers use of <see cref="PermissionEvaluatorProvider"/>.
    /// </summary>
    public interface IPermissionEvaluatorProvider
    {
        IPermissionEvaluator GetPermissionEvaluator(WorkspaceIdentifier workspaceIdentifier);
    }
}
