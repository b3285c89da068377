/*
 * Server upgrade step from version 2 to 3. It copies every value under the older server key to
 * knownRegistryPaths.ServerBasePath and then deletes the old key. Unlike the client step, it
 * touches only the local accessor.
 */
using CA.Core.RegistryAccess;

namespace SetupActions.Upgrades.Server.Registry.Versions
{
	public class ServerVersion2To3 : VersionBase
	{
		private static readonly string Acs3ServerBasePath = "Software\\Telvonex Communications\\PribeVo Server 3";

		private readonly IRegistryAccessorFactory registryAccessorFactory;
		private readonly IKnownRegistryPaths knownRegistryPaths;

		public ServerVersion2To3(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
		{
			this.registryAccessorFactory = registryAccessorFactory;
			this.knownRegistryPaths = knownRegistryPaths;
		}

		public override void Upgrade(int fromVersion, int nextVersion, int currentVersion)
		{
			var sourceRegistry = registryAccessorFactory.CreateLocal(Acs3ServerBasePath);
			var destinationRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);

			var allSubValues = sourceRegistry.GetAllSubValues();
			destinationRegistry.Set(allSubValues);
			// This runs only after Set has returned, so the values already exist at the new path.
			sourceRegistry.DeleteRootKey();
		}
	}
}
