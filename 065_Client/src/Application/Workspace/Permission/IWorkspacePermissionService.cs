using System;
using Client.Application.Workspace.Private.Permission;

namespace Client.Application.Workspace.Permission
{
    /// <summary>
    /// Service class handling the permissions of the workspaces.
    /// </summary>
    public interface IWorkspacePermissionService
    {
        /// <summary>
        /// Raised when permissions change; access should be read again.
        /// </summary>
        event EventHandler<EventArgs> PermissionsChanged;

        /// <summary>
        /// Determines if the user has permission to manage the system on the current server.
        /// </summary>
        bool CanManageSystemOnCurrentServer { get; }

        /// <summary>
        /// Determines if the user has permission to manage the system on any server.
        /// </summary>
        bool CanManageSystemOnAnyServer { get; }

        /// <summary>
        /// Live video access on the current server, or on any server.
        /// </summary>
        bool CanAccessLiveVideoOnCurrentServer { get; }

        bool CanAccessLiveVideoOnAnyServer { get; }

        /// <summary>
        /// Get the access to the given workspace.
        /// </summary>
        /// <param name="workspace"> The requested workspace.</param>
        /// <returns> An AccessResult. </returns>
        AccessResult GetWorkspaceAccess(IWorkspaceControlViewModel workspace);
    }
}
