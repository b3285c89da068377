/*
 * Decides access to the log workspace from the workspace permissions cache by evaluating
 * CanAccessLogs separately in the current and the total permissions. For example, current false
 * and total true gives AccessResult(Denied, Allowed).
 */
using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Permission.Evaluators
{
    public class LogPermissionEvaluator : IPermissionEvaluator
    {
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;

        public LogPermissionEvaluator(IWorkspacePermissionsCache workspacePermissionsCache)
        {
            this.workspacePermissionsCache = workspacePermissionsCache;
        }

        public WorkspaceIdentifier WorkspaceIdentifier => WorkspaceIdentifier.Log;

        [UsedImplicitly]
        public AccessResult Evaluate()
        {
            var currentAccess = workspacePermissionsCache.CurrentPermissions.CanAccessLogs ? Access.Allowed : Access.Denied;
            var totalAccess = workspacePermissionsCache.TotalPermissions.CanAccessLogs ? Access.Allowed : Access.Denied;

            return new AccessResult(currentAccess, totalAccess);
        }
    }
}
