/*
 * Builds ready-to-run upgrade managers, one for client registry data and one for server registry
 * data.
 */
namespace SetupActions.Upgrades
{
	public interface IUpgradeManagerFactory
	{
		IUpgradeManager CreateClientRegistryUpgradeManager();
		IUpgradeManager CreateServerRegistryUpgradeManager();
	}
}
