/*
 * Client upgrade step from version 1 to 2. On a 64-bit OS it builds a 32-bit and a 64-bit local
 * accessor for the same older client key. It hands them to a view migrator, which copies every
 * value from the 32-bit one into the 64-bit one and then deletes the 32-bit root key.
 */
using CA.Core.RegistryAccess;
using SetupActions.Upgrades.RegistryMigration32To64;

namespace SetupActions.Upgrades.Client.Registry.Versions
{
	public class ClientVersion1To2 : VersionBase
	{
		private static readonly string Acs3ClientBasePath = "Software\\Telvonex Communications\\PribeVo 3";
		private readonly IRegistryViewMigratorFactory registryViewMigratorFactory;
		private readonly IRegistryAccessorFactory registryAccessorFactory;
		private readonly bool is64BitOS;

		public ClientVersion1To2(IRegistryViewMigratorFactory registryViewMigratorFactory, IRegistryAccessorFactory registryAccessorFactory, bool is64BitOS)
		{
			this.registryViewMigratorFactory = registryViewMigratorFactory;
			this.registryAccessorFactory = registryAccessorFactory;
			this.is64BitOS = is64BitOS;
		}

		public override void Upgrade(int fromVersion, int nextVersion, int currentVersion)
		{
			// When is64BitOS is false the step returns without touching the registry, but the
			// manager still counts the step as done.
			if (false == is64BitOS)
			{
				return;
			}

			var registry64 = registryAccessorFactory.CreateLocal64(Acs3ClientBasePath);
			var registry32 = registryAccessorFactory.CreateLocal32(Acs3ClientBasePath);

			var viewMigrator = registryViewMigratorFactory.Create(registry32, registry64);
			viewMigrator.Migrate();
		}
	}
}
