/*
 * Finds the permission evaluator for a workspace identifier among all evaluators injected as one
 * collection.
 */
namespace Client.Application.Workspace.Private.Permission
{
    using System.Collections.Generic;
    using System.Linq;

    public class PermissionEvaluatorProvider : IPermissionEvaluatorProvider
    {
        private readonly IEnumerable<IPermissionEvaluator> permissionEvaluators;

        public PermissionEvaluatorProvider(IEnumerable<IPermissionEvaluator> permissionEvaluators)
        {
            this.permissionEvaluators = permissionEvaluators;
        }

        public IPermissionEvaluator GetPermissionEvaluator(WorkspaceIdentifier workspaceIdentifier)
        {
            // The sequence is searched on every call. First returns the earliest evaluator in
            // enumeration order when several share an identifier, and throws
            // InvalidOperationException when none matches.
            return this.permissionEvaluators.First(e => e.WorkspaceIdentifier == workspaceIdentifier);
        }
    }
}
