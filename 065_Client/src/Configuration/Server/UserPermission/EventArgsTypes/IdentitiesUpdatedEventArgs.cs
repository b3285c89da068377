/*
 * Event data that tells listeners which kind of identity update occurred, fixed at construction.
 */
using System;

namespace Client.Configuration.Server.UserPermission.EventArgsTypes
{
	internal class IdentitiesUpdatedEventArgs : EventArgs
	{
		public IdentitiesUpdatedEventArgs(IdentityUpdateType updateType)
		{
			UpdateType = updateType;
		}

		public IdentityUpdateType UpdateType { get; }
	}
}
