using System;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Server.UserPermission
{
    /// <summary>
    /// Event arguments for the permisions changed.
    /// </summary>
    public class PermissionsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PermissionsChangedEventArgs"/> class.
        /// </summary>
        /// <param name="serverId">Server Id</param>
        /// <param name="oldPermissions">Old permissions.</param>
        /// <param name="newPermissions">New permissions.</param>
        public PermissionsChangedEventArgs(ServerId serverId, TotalUserPermissionsDto oldPermissions, TotalUserPermissionsDto newPermissions)
        {
            // Stores the server and both permission sets so that handlers can compare the old and
            // new values.
            this.ServerId = serverId;
            this.OldPermissions = oldPermissions;
            this.NewPermissions = newPermissions;
        }

        /// <summary>
        /// Gets the server id.
        /// </summary>
        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Gets the old permissions.
        /// </summary>
        public TotalUserPermissionsDto OldPermissions { get; private set; }

        /// <summary>
        /// Gets the new permissions.
        /// </summary>
        public TotalUserPermissionsDto NewPermissions { get; private set; }
    }
}
