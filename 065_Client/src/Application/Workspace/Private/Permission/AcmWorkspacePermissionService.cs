/*
 * Permission service registered with the AcmOnly attribute that grants everything. Both
 * manage-system flags are true, and every workspace gets Granted at both access levels. The
 * live-video properties throw instead of answering, so callers must not read them with this
 * service. Nothing ever changes, so PermissionsChanged is raised only once, in the constructor.
 */
namespace Client.Application.Workspace.Private.Permission
{
    using System;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;

    using Client.Application.Workspace;
    using Client.Application.Workspace.Permission;

    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmWorkspacePermissionService : IWorkspacePermissionService
    {
        public AcmWorkspacePermissionService()
        {
            // The empty handler keeps the event non-null, so it can be raised without a null
            // check. The raise on the next line reaches only this handler, because no one else can
            // have subscribed yet.
            this.PermissionsChanged += (param0, param1) => { return; };

            this.PermissionsChanged(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> PermissionsChanged;

        public bool CanManageSystemOnCurrentServer
        {
            get { return true; }
        }

        public bool CanManageSystemOnAnyServer
        {
            get { return true; }
        }

        public bool CanAccessLiveVideoOnCurrentServer
        {
            get { throw new InvalidOperationException("Permission does not exist in ADM"); }
        }

        public bool CanAccessLiveVideoOnAnyServer
        {
            get { throw new InvalidOperationException("Permission does not exist in ADM"); }
        }

        public AccessResult GetWorkspaceAccess(IWorkspaceControlViewModel workspace)
        {
            // Still rejects a null workspace, matching the contract of the Acs implementation.
            Parameter.RequiresNotNull(workspace, nameof(workspace));

            return new AccessResult(Access.Granted, Access.Granted);
        }
    }
}
