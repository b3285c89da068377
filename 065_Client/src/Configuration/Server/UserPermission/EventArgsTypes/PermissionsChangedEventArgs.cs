/*
 * Event data raised by UserPermissionCache when a server's total permissions for the current user
 * change. It carries the server and both the previous and the new permission sets, so handlers can
 * compare them; all three are set only in the constructor.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Server.UserPermission.EventArgsTypes
{
	public class PermissionsChangedEventArgs : EventArgs
	{
		public ServerId ServerId { get; private set; }
		public TotalUserPermissionsDto OldPermissions { get; private set; }
		public TotalUserPermissionsDto NewPermissions { get; private set; }

		public PermissionsChangedEventArgs(ServerId serverId, TotalUserPermissionsDto oldPermissions, TotalUserPermissionsDto newPermissions)
		{
			ServerId = serverId;
			OldPermissions = oldPermissions;
			NewPermissions = newPermissions;
		}
	}
}
