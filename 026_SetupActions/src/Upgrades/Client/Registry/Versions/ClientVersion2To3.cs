/*
 * Client upgrade step from version 2 to 3. It moves every value under the older client key to
 * knownRegistryPaths.ClientBasePath and then deletes the old key. It does this twice: first with
 * local accessors, then with current-user accessors. In each pass, Set runs before DeleteRootKey,
 * so the values are written to the destination before the source is removed.
 */
using CA.Core.RegistryAccess;

namespace SetupActions.Upgrades.Client.Registry.Versions
{
	public class ClientVersion2To3 : VersionBase
	{
		private static readonly string Acs3ClientBasePath = "Software\\Telvonex Communications\\PribeVo 3";

		private readonly IRegistryAccessorFactory registryAccessorFactory;
		private readonly IKnownRegistryPaths knownRegistryPaths;

		public ClientVersion2To3(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
		{
			this.registryAccessorFactory = registryAccessorFactory;
			this.knownRegistryPaths = knownRegistryPaths;
		}

		public override void Upgrade(int fromVersion, int nextVersion, int currentVersion)
		{
			var sourceRegistry = registryAccessorFactory.CreateLocal(Acs3ClientBasePath);
			var destinationRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ClientBasePath);

			var allSubValues = sourceRegistry.GetAllSubValues();
			destinationRegistry.Set(allSubValues);
			sourceRegistry.DeleteRootKey();

			// The same variables are reused for the second pass, which repeats the copy and delete
			// for the current-user accessors.
			sourceRegistry = registryAccessorFactory.CreateCurrentUser(Acs3ClientBasePath);
			destinationRegistry = registryAccessorFactory.CreateCurrentUser(knownRegistryPaths.ClientBasePath);

			allSubValues = sourceRegistry.GetAllSubValues();
			destinationRegistry.Set(allSubValues);
			sourceRegistry.DeleteRootKey();
		}
	}
}
