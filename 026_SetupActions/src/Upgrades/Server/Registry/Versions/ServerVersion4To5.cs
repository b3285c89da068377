/*
 * Server upgrade step from version 4 to 5. It removes one named value from the local server key at
 * knownRegistryPaths.ServerBasePath.
 */
using System.Collections.Generic;
using CA.Core.RegistryAccess;

namespace SetupActions.Upgrades.Server.Registry.Versions
{
	public class ServerVersion4To5 : VersionBase
	{
		private readonly IRegistryAccessorFactory registryAccessorFactory;
		private readonly IKnownRegistryPaths knownRegistryPaths;

		public ServerVersion4To5(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
		{
			this.registryAccessorFactory = registryAccessorFactory;
			this.knownRegistryPaths = knownRegistryPaths;
		}

		public override void Upgrade(int fromVersion, int nextVersion, int currentVersion)
		{
			// The names are listed here and removed one at a time by the loop below, so more names
			// can be added to this step.
			var registryValuesToRemove = new List<string>
			{
				"ExternalIPAddress"
			};

			var registryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
			foreach (var valueName in registryValuesToRemove)
			{
				registryAccessor.DeleteValue(valueName);
			}
		}
	}
}
