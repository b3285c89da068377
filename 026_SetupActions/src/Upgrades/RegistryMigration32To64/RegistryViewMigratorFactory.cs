/*
 * Creates a new RegistryViewMigrator for each call, passing both accessors straight to its
 * constructor.
 */
using CA.Core.RegistryAccess;

namespace SetupActions.Upgrades.RegistryMigration32To64
{
	internal class RegistryViewMigratorFactory : IRegistryViewMigratorFactory
	{
		public IRegistryViewMigrator Create(IRegistryAccessor registry32, IRegistryAccessor registry64)
		{
			return new RegistryViewMigrator(registry32, registry64);
		}
	}
}
