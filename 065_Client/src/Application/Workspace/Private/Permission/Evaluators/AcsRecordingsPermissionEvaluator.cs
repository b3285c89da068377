/*
 * Evaluates the Recordings workspace from the recorded-video flag in the permissions cache. The
 * selected server's flag gives Access, and the merged total gives AggregatedAccess.
 */
namespace Client.Application.Workspace.Private.Permission.Evaluators
{
    public class AcsRecordingsPermissionEvaluator : IPermissionEvaluator
    {
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;

        public AcsRecordingsPermissionEvaluator(IWorkspacePermissionsCache workspacePermissionsCache)
        {
            this.workspacePermissionsCache = workspacePermissionsCache;
        }

        public WorkspaceIdentifier WorkspaceIdentifier
        {
            get
            {
                return WorkspaceIdentifier.Recordings;
            }
        }

        public AccessResult Evaluate()
        {
            // If the selected server lacks the recorded-video permission but another server has
            // it, the result is Denied and Granted. If no server has it, both are Denied.
            var access = this.workspacePermissionsCache.CurrentPermissions.CanAccessRecordedVideo ?
                             Access.Granted :
                             Access.Denied;

            var aggregatedAccess = this.workspacePermissionsCache.TotalPermissions.CanAccessRecordedVideo ?
                                       Access.Granted :
                                       Access.Denied;

            return new AccessResult(access, aggregatedAccess);
        }
    }
}
