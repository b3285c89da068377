/*
 * Evaluator for the Configuration workspace that grants access both on the current server and in
 * aggregate, without consulting any permissions.
 */
namespace Client.Application.Workspace.Private.Permission.Evaluators
{
    public class AcsConfigurationPermissionEvaluator : IPermissionEvaluator
    {
        public WorkspaceIdentifier WorkspaceIdentifier
        {
            get
            {
                return WorkspaceIdentifier.Configuration;
            }
        }

        public AccessResult Evaluate()
        {
            return new AccessResult(Access.Granted, Access.Granted);
        }
    }
}
