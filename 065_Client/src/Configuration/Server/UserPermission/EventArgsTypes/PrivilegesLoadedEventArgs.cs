/*
 * Event data that hands listeners the IdentityViewModel whose privileges have finished loading,
 * fixed at construction.
 */
using System;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;

namespace Client.Configuration.Server.UserPermission.EventArgsTypes
{
	internal class PrivilegesLoadedEventArgs : EventArgs
	{
		public PrivilegesLoadedEventArgs(IdentityViewModel identity)
		{
			Identity = identity;
		}

		public IdentityViewModel Identity { get; }
	}
}
