/*
 * A single move of registry values from one accessor to another.
 */
namespace SetupActions.Upgrades.RegistryMigration32To64
{
	public interface IRegistryViewMigrator
	{
		void Migrate();
	}
}
