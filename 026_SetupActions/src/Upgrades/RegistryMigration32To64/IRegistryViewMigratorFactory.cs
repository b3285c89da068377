/*
 * Builds a view migrator from a source 32-bit accessor and a destination 64-bit accessor.
 */
using CA.Core.RegistryAccess;

namespace SetupActions.Upgrades.RegistryMigration32To64
{
	public interface IRegistryViewMigratorFactory
	{
		IRegistryViewMigrator Create(IRegistryAccessor registry32, IRegistryAccessor registry64);
	}
}
