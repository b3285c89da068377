/*
 * Server upgrade step from version 3 to 4. It removes one named value from the local server key at
 * knownRegistryPaths.ServerBasePath.
 */
using System.Collections.Generic;
using CA.Core.RegistryAccess;

namespace SetupActions.Upgrades.Server.Registry.Versions
{
	public class ServerVersion3To4 : VersionBase
	{
		private readonly IRegistryAccessorFactory registryAccessorFactory;
		private readonly IKnownRegistryPaths knownRegistryPaths;

		public ServerVersion3To4(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
		{
			this.registryAccessorFactory = registryAccessorFactory;
			this.knownRegistryPaths = knownRegistryPaths;
		}

		public override void Upgrade(int fromVersion, int nextVersion, int currentVersion)
		{
			// Holding the names in a list means that more values to remove in this step only need
			// another entry here.
			var registryValuesToRemove = new List<string>
			{
				"CreateLinkLocalAddresses"
			};

			var registryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
			foreach (var valueName in registryValuesToRemove)
			{
				registryAccessor.DeleteValue(valueName);
			}
		}
	}
}
