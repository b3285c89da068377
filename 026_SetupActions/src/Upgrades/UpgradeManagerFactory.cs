/*
 * Wires the version steps into an UpgradeManager for either client or server registry data. Each
 * step is registered with AddTransition, keyed by its from-version. The manager reads the stored
 * version and follows these edges one by one until it reaches the target version, running each
 * step's Upgrade. It then stores the target version. Every stored version that can occur must have
 * an edge, because a missing from-version makes the edge dictionary lookup throw.
 */
using System;
using AcsConfig.RegistryAccess;
using CA.Core.RegistryAccess;
using SetupActions.Upgrades.Client.Registry.Versions;
using SetupActions.Upgrades.RegistryMigration32To64;
using SetupActions.Upgrades.Server.Registry.Versions;

namespace SetupActions.Upgrades
{
	public class UpgradeManagerFactory : IUpgradeManagerFactory
	{
		private readonly IVersionNumberStorage versionNumberStorage;
		private readonly IRegistryAccessorFactory registryAccessorFactory;
		private readonly IKnownRegistryPaths knownRegistryPaths;

		public UpgradeManagerFactory(IVersionNumberStorage versionNumberStorage, IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
		{
			this.versionNumberStorage = versionNumberStorage;
			this.registryAccessorFactory = registryAccessorFactory;
			this.knownRegistryPaths = knownRegistryPaths;
		}

		public IUpgradeManager CreateClientRegistryUpgradeManager()
		{
			// The target comes from CurrentVersionNumbers.ClientRegistry. For example, with a
			// target of 3 and a stored version of 2, only ClientVersion2To3 runs, and then 3 is
			// written.
			var clientRegistryUpgradeManager = new UpgradeManager(versionNumberStorage, VersionNumberType.ClientRegistry, CurrentVersionNumbers.ClientRegistry);

			// Environment.Is64BitOperatingSystem is read once here, when the manager is built, and
			// not when the step later runs.
			var clientVersion1To2 = new ClientVersion1To2(new RegistryViewMigratorFactory(), registryAccessorFactory, Environment.Is64BitOperatingSystem);
			var clientVersion2To3 = new ClientVersion2To3(registryAccessorFactory, knownRegistryPaths);

			clientRegistryUpgradeManager.AddTransition(1, 2, clientVersion1To2);
			clientRegistryUpgradeManager.AddTransition(2, 3, clientVersion2To3);

			return clientRegistryUpgradeManager;
		}

		public IUpgradeManager CreateServerRegistryUpgradeManager()
		{
			// With a target of 5, a stored version of 3 runs ServerVersion3To4 and then
			// ServerVersion4To5. A stored version of 1 runs all four steps in order.
			var serverRegistryUpgradeManager = new UpgradeManager(versionNumberStorage, VersionNumberType.ServerRegistry, CurrentVersionNumbers.ServerRegistry);

			var serverVersion1To2 = new ServerVersion1To2(new RegistryViewMigratorFactory(), registryAccessorFactory, Environment.Is64BitOperatingSystem);
			var serverVersion2To3 = new ServerVersion2To3(registryAccessorFactory, knownRegistryPaths);
			var serverVersion3To4 = new ServerVersion3To4(registryAccessorFactory, knownRegistryPaths);
			var serverVersion4To5 = new ServerVersion4To5(registryAccessorFactory, knownRegistryPaths);

			// The steps form a single chain from 1 to 5. A later AddTransition with an existing
			// from-version replaces the earlier edge.
			serverRegistryUpgradeManager.AddTransition(1, 2, serverVersion1To2);
			serverRegistryUpgradeManager.AddTransition(2, 3, serverVersion2To3);
			serverRegistryUpgradeManager.AddTransition(3, 4, serverVersion3To4);
			serverRegistryUpgradeManager.AddTransition(4, 5, serverVersion4To5);

			return serverRegistryUpgradeManager;
		}
	}
}
