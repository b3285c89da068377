/*
 * Holds two access levels fixed at construction. The evaluators fill Access from the selected
 * server's permissions and AggregatedAccess from permissions merged across servers.
 */
namespace Client.Application.Workspace.Private.Permission
{
    public class AccessResult
    {
        public AccessResult(Access access, Access aggregatedAccess)
        {
            this.Access = access;
            this.AggregatedAccess = aggregatedAccess;
        }

        public Access Access { get; private set; }

        public Access AggregatedAccess { get; private set; }
    }
}
