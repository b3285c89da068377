/*
 * Evaluates the LiveView workspace from the live-video flag in the permissions cache. The selected
 * server's flag gives Access, and the merged total gives AggregatedAccess.
 */
namespace Client.Application.Workspace.Private.Permission.Evaluators
{
    public class AcsLiveViewPermissionEvaluator : IPermissionEvaluator
    {
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;

        public AcsLiveViewPermissionEvaluator(IWorkspacePermissionsCache workspacePermissionsCache)
        {
            this.workspacePermissionsCache = workspacePermissionsCache;
        }

        public WorkspaceIdentifier WorkspaceIdentifier
        {
            get
            {
                return WorkspaceIdentifier.LiveView;
            }
        }

        public AccessResult Evaluate()
        {
            // Each level is only Granted or Denied here. For example, current false and total true
            // gives Denied and Granted: the navigation button stays enabled, while the
            // access-denied view shows for that server.
            var access = this.workspacePermissionsCache.CurrentPermissions.CanAccessLiveVideo ?
                            Access.Granted :
                            Access.Denied;

            var aggregatedAccess = this.workspacePermissionsCache.TotalPermissions.CanAccessLiveVideo ?
                                       Access.Granted :
                                       Access.Denied;

            return new AccessResult(access, aggregatedAccess);
        }
    }
}
